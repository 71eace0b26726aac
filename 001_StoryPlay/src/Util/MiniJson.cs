/*
 * Reads and writes JSON. Deserialize runs a recursive-descent Parser whose methods share one read
 * position. Syntax errors are thrown as FormatException and caught there, so bad input, or text
 * left over after the first value, gives null. Serialize picks the JSON form from each value's
 * runtime type: dictionaries become objects, lists become arrays, numbers and booleans are written
 * as invariant text, and anything else becomes a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Util
{
	/// <summary>
	/// JSON の読み書き。
	/// 読み込み結果は Dictionary&lt;string, object&gt; / List&lt;object&gt; / long / double / string / bool / null。
	/// 不正な JSON の場合は null を返す。
	/// </summary>
	public static class MiniJson
	{
		public static object Deserialize(string json) {
			if (json == null) return null;
			var parser = new Parser(json);
			try {
				object value = parser.ParseValue();
				parser.SkipWhite();
				// Text left after the value makes the whole input invalid: for "1 2" the parser
				// stops at the 2, so null is returned.
				return parser.AtEnd ? value : null;
			} catch (FormatException) {
				// Syntax errors come back as null rather than as an exception.
				return null;
			}
		}

		public static string Serialize(object obj) {
			var sb = new StringBuilder();
			SerializeValue(obj, sb);
			return sb.ToString();
		}

		private sealed class Parser
		{
			private readonly string _Json;
			private int _Pos;

			public Parser(string json) { _Json = json; }

			public bool AtEnd { get { return _Pos >= _Json.Length; } }

			public void SkipWhite() {
				while (!AtEnd && char.IsWhiteSpace(_Json[_Pos])) _Pos++;
			}

			/// <summary>
			/// Whitespace is skipped before every token, so blanks between tokens never reach the
			/// callers. Reaching the end in the middle of a value is a format error.
			/// </summary>
			private char Peek() {
				SkipWhite();
				if (AtEnd) throw new FormatException("unexpected end");
				return _Json[_Pos];
			}

			private void Expect(char c) {
				if (Peek() != c) throw new FormatException("expected " + c + " at " + _Pos);
				_Pos++;
			}

			public object ParseValue() {
				char c = Peek();
				switch (c) {
				case '{': return ParseObject();
				case '[': return ParseArray();
				case '"': return ParseString();
				case 't': return ParseWord("true", true);
				case 'f': return ParseWord("false", false);
				case 'n': return ParseWord("null", null);
				default:
					// A number may start only with '-' or a digit, so a leading '+' or '.' is
					// rejected.
					if (c == '-' || char.IsDigit(c)) return ParseNumber();
					throw new FormatException("unexpected " + c + " at " + _Pos);
				}
			}

			private object ParseWord(string word, object value) {
				// Only the literal's own characters are compared. Whatever follows it, as in
				// "truex", fails at the caller's next check.
				if (string.CompareOrdinal(_Json, _Pos, word, 0, word.Length) != 0) throw new FormatException("bad literal at " + _Pos);
				_Pos += word.Length;
				return value;
			}

			private Dictionary<string, object> ParseObject() {
				var dic = new Dictionary<string, object>();
				Expect('{');
				// An empty object consumes the closing brace and returns without reading any key.
				if (Peek() == '}') { _Pos++; return dic; }
				while (true) {
					if (Peek() != '"') throw new FormatException("expected key at " + _Pos);
					string key = ParseString();
					Expect(':');
					// If a key is repeated, the later value overwrites the earlier one.
					dic[key] = ParseValue();
					char c = Peek();
					// The separator is consumed before it is checked. A trailing comma, as in
					// {"a":1,}, then fails at the key check because '}' is not a quote.
					_Pos++;
					if (c == '}') return dic;
					if (c != ',') throw new FormatException("expected , or } at " + _Pos);
				}
			}

			private List<object> ParseArray() {
				var list = new List<object>();
				Expect('[');
				if (Peek() == ']') { _Pos++; return list; }
				while (true) {
					list.Add(ParseValue());
					char c = Peek();
					_Pos++;
					if (c == ']') return list;
					// A trailing comma, as in [1,], fails because ParseValue then sees ']'.
					if (c != ',') throw new FormatException("expected , or ] at " + _Pos);
				}
			}

			private string ParseString() {
				var sb = new StringBuilder();
				// Callers reach this only with _Pos on the opening quote, so the quote is skipped
				// without a check.
				_Pos++; // "
				while (true) {
					if (AtEnd) throw new FormatException("unterminated string");
					char c = _Json[_Pos++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (AtEnd) throw new FormatException("unterminated string");
					c = _Json[_Pos++];
					switch (c) {
					case '"': case '\\': case '/': sb.Append(c); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						int code;
						if (_Pos + 4 > _Json.Length || !int.TryParse(_Json.Substring(_Pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) {
							throw new FormatException("bad escape at " + _Pos);
						}
						sb.Append((char)code);
						_Pos += 4;
						break;
					default: throw new FormatException("bad escape at " + _Pos);
					}
				}
			}

			private object ParseNumber() {
				int start = _Pos;
				while (!AtEnd && "+-0123456789.eE".IndexOf(_Json[_Pos]) >= 0) _Pos++;
				// The span takes every allowed character in a row, so a malformed run such as 1-2
				// fails only when both number parses reject it.
				string s = _Json.Substring(start, _Pos - start);
				long l;
				// Text with no '.', 'e' or 'E' that fits in a long becomes a long, for example 42.
				// Everything else becomes a double, including integers too big for a long; for
				// example 1e3 gives 1000.0.
				if (s.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
				double d;
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
				throw new FormatException("bad number at " + start);
			}
		}

		private static void SerializeValue(object value, StringBuilder sb) {
			if (value == null) {
				sb.Append("null");
			} else if (value is string || value is char || value is Enum) {
				// Enums are written as their names and chars as one-character strings.
				SerializeString(value.ToString(), sb);
			} else if (value is bool) {
				sb.Append((bool)value ? "true" : "false");
			} else if (value is IDictionary) {
				var dic = (IDictionary)value;
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dic) {
					if (!first) sb.Append(',');
					// IDictionary is tested before IList. Keys are written through ToString, so
					// non-string keys become their text.
					SerializeString(e.Key.ToString(), sb);
					sb.Append(':');
					SerializeValue(e.Value, sb);
					first = false;
				}
				sb.Append('}');
			} else if (value is IList) {
				sb.Append('[');
				bool first = true;
				foreach (object o in (IList)value) {
					if (!first) sb.Append(',');
					SerializeValue(o, sb);
					first = false;
				}
				sb.Append(']');
			} else if (value is float) {
				// The "R" format keeps enough digits to read the same value back, and the
				// invariant culture keeps '.' as the decimal point.
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is double || value is decimal) {
				// A decimal is converted to double, so digits beyond double precision are lost.
				sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is IConvertible && value.GetType().IsPrimitive) {
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			} else {
				// Any other object is written as the string from its ToString.
				SerializeString(value.ToString(), sb);
			}
		}

		private static void SerializeString(string s, StringBuilder sb) {
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
				}
			}
			sb.Append('"');
		}
	}
}
