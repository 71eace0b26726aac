using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TemplateEngine
{

	/// <summary>
	/// Splits text into tokens, matching declared symbols first, longest first, then identifiers,
	/// numbers and string literals. PC is the read position.
	/// </summary>
	public class Tokenizer : IEnumerable<string>
	{
        private Dictionary<string,Object> symbols = new Dictionary<string, Object>();
		private int maxSymbolLength = 0;
		private List<string> tokens = new List<string>();

		private static System.Collections.Generic.Dictionary<char,char> Escapes = new System.Collections.Generic.Dictionary<char, char>()
		{
				{'\\','\\'} , { 'n', '\n' } , {'t', '\t'} , {'r', '\r' } , {'a', '\x0007' } , {'0', '\0' } , {'b', '\b' } , {'f', '\f'} , {'v', '\v' } ,{ '\'', '\'' } , { '"', '"' }
		};

		private int it = 0;

		private Tokenizer()
		{
		}
		
		public int PC
		{
			get { return it; }
			set { it = value; }
		}

		public Tokenizer( string s ) : this()
		{
			Tokenize(s);
		}

		public Tokenizer( string s, IEnumerable<string> syms ) : this()
		{
			AddSymbol( syms );
			Tokenize(s);
		}

		public void AddSymbol( IEnumerable<string> syms )
		{
			int max = maxSymbolLength;
			foreach (string i in syms)
			{
				// Dictionary.Add throws on a duplicate symbol.
				symbols.Add(i, null);
				max = Math.Max(max, i.Length);
			}
			maxSymbolLength = max;
		}

		public bool HasSymbol( string s )
		{
			return symbols.ContainsKey(s);
		}

		public string Next()
		{
			if (tokens.Count > it)
			{
				return tokens[it++];
			}
			throw new TokenException("次のトークンが存在しません");
		}

		public string CheckNext()
		{
			string t = Next();
			// Peeks by reading then stepping back; it throws like Next at the end.
			it--;
			return t;
		}

		public bool IsEnd()
		{
			return it == tokens.Count;
		}

		public void Reset()
		{
			it = 0;
		}

		private void Tokenize(string s)
		{
			int last = 0, len = s.Length;
			while (len > last) {
				char ch = s[last++];
				// Trailing whitespace ends tokenizing without adding a token.
				while (ch == '\t' || ch == ' ' || ch == '\n' || ch == '\r')
				{
					if (len == last)
					{
						return ;
					}
					ch = s[last++];
				}
				int pos = last - 1;
				int max;
				//より長いシンボルを優先するため、長い順に照合する。
				for (max = maxSymbolLength; max > 0; max--)
				{
					if (pos + max <= len)
					{
						if (symbols.ContainsKey(s.Substring(pos, max)))
						{
							break;
						}
					}
				}
				if (max > 0)
				{
					tokens.Add(s.Substring(pos, max));
					last = pos + max;
				}
				else if (Char.IsLetter(ch) || ch == '_')
				{
					max = 0;
					while (len > last)
					{
						ch = s[last];
						if (!Char.IsLetterOrDigit(ch) && ch != '_')
						{
							break;
						}
						last++;
						max++;
					}
					tokens.Add(s.Substring(last - 1 - max, max + 1));
				}
				else if (Char.IsDigit(ch) || ch == '-')
				{
					max = 0;
					while (len > last)
					{
						ch = s[last];
						if (!Char.IsDigit(ch))
						{
							break;
						}
						last++;
						max++;
					}
					tokens.Add(s.Substring(last - 1 - max, max + 1));
				}
				else if (ch == '\"')
				{
					StringBuilder sb = new StringBuilder();
					max = last;
					for (; len > max; max++)
					{
						ch = s[max];
						if (ch == '\"')
						{
							break;
						}
						else if (ch == '\\')
						{
							if (len > max + 1)
							{
								// Unknown escapes keep the escaped character itself, so "\q" gives
								// "q".
								if (!Escapes.TryGetValue(s[max + 1], out ch))
								{
									ch = s[max + 1];
								}
								max++;
								sb.Append(ch);
							}
							else
							{
								throw new TokenException("エスケープ文字の後には何らかの文字が無ければならない:" + max);
							}
						}
						else
						{
							sb.Append(ch);
						}
					}
					if (len <= max)
					{
						throw new TokenException("文字列が閉じられていない:" + max);
					}

					// Emitted as quote, contents, quote so an empty string still has its own
					// token.
					tokens.Add("\"");
					tokens.Add(sb.ToString());
					tokens.Add("\"");
					last = max + 1;
				}
				else
				{
					throw new TokenException("式に使用できない文字:" + ch);
				}
			}

		}

		public IEnumerator<string> GetEnumerator()
		{
			return tokens.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return tokens.GetEnumerator();
		}
	}
}
