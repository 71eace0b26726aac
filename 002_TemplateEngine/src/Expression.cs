using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Reflection;

namespace TemplateEngine
{


	/// <summary>
	/// Recursive-descent evaluator; precedence from low to high is logic, relop, addsub, muldiv,
	/// factor. Values are int, bool, string or reflected objects.
	/// </summary>
	public class Expression
	{
		delegate Object Function( List<object> args );
		private Script token;

		public Expression( string s )
		{
			token = new Script( s );
		}

		public Object Calculate( Context ctxt )
		{
			token.Reset(ctxt);
			Object v = logic(token);
			return v;
		}

		public T Calculate<T>(Context ctxt)
		{
			try
			{
				// A failed conversion returns default(T), but only for InvalidCastException; other
				// Convert failures propagate.
				return (T)Convert.ChangeType(Calculate(ctxt), typeof(T));
			}
			catch (System.InvalidCastException)
			{
			}
			return default(T);
		}

		public void CalculateAll( Context ctxt)
		{
			token.Reset(ctxt);
			statement(token);
		}

		/// <summary>
		/// Runs statements until "}" or the sentinel. "}" is left unread so the caller can consume
		/// it.
		/// </summary>
		void statement(Script t)
		{
			while (true)
			{
				string s = t.CheckNext();
				switch (s)
				{
					case "var":
						do {
							t.Next();
							string name = t.Next();
							Object val;
							if ("=".Equals(t.CheckNext())) {
								t.Next();
								val = logic(t);
							} else {
								val = null;
							}
							t.Context.LocalVar(name, val);
						}while (",".Equals( t.CheckNext()));
						continue;
					case "}":
						return;
					default:
						break;
				}
				if (Script.SENTINEL.Equals(s))
				{
					return ;
				}
				logic(token);
			}
		}

		/// <summary>
		/// "||" over "&amp;&amp;" chains, "&amp;&amp;" binding tighter as in C#. Returns the left operand
		/// unchanged if no operator follows; otherwise a bool. Once the result is decided, the right
		/// operands are skipped without being evaluated.
		/// </summary>
		Object logic(Script t)
		{
			Object v = logicAnd(t);
			if (!"||".Equals(t.CheckNext())) { return v; }
			bool val = System.Convert.ToBoolean(v);
			while ("||".Equals(t.CheckNext()))
			{
				t.Next();
				if (val) { t.SkipShortCircuit(false); } else { val = System.Convert.ToBoolean(logicAnd(t)); }
			}
			return val;
		}

		Object logicAnd(Script t)
		{
			Object v = relop(t);
			if (!"&&".Equals(t.CheckNext())) { return v; }
			bool val = System.Convert.ToBoolean(v);
			while ("&&".Equals(t.CheckNext()))
			{
				t.Next();
				if (!val) { t.SkipShortCircuit(true); } else { val = System.Convert.ToBoolean(relop(t)); }
			}
			return val;
		}

		/// <summary>
		/// Comparisons are integer only: both sides go through Convert.ToInt32. Chains fold left,
		/// e.g. 1&lt;2&lt;3 becomes (1&lt;2)=1, then 1&lt;3, true.
		/// </summary>
		Object relop(Script t)
		{
			Object v = addsub(t);
			bool ret = false;
			int val = 0;
			while (true)
			{
				string s = t.CheckNext();
				switch (s)
				{
					case "<":
					case "<=":
					case "==":
					case ">":
					case ">=":
					case "!=":
						t.Next();
						if (!ret)
						{
							val = Convert.ToInt32(v);
							ret = true;
						}
						int val2 = Convert.ToInt32(addsub(t));
						switch (s)
						{
							case "<":
								val = val < val2 ? 1 : 0;
								continue;
							case "<=":
								val = val <= val2 ? 1 : 0;
								continue;
							case "==":
								val = val == val2 ? 1 : 0;
								continue;
							case ">":
								val = val > val2 ? 1 : 0;
								continue;
							case ">=":
								val = val >= val2 ? 1 : 0;
								continue;
							case "!=":
								val = val != val2 ? 1 : 0;
								continue;
						}
						break;
				}
				break;
			}
			if (!ret) { return v; }
			return val != 0;
		}

		/// <summary>
		/// Integer add while operands convert; once one does not, "+" switches to string joining.
		/// E.g. 1 + 2 + "a" gives "3a". "-" on a non-number rethrows.
		/// </summary>
		Object addsub(Script t)
		{
			Object v = muldiv(t);
			bool ret = false;
			int val = 0;
			string sval = null;

			while (true)
			{
				string s = t.CheckNext();
				switch (s)
				{
					case "+":
					case "-":
						if ( !ret )
						{ 
							try
							{
								val = Convert.ToInt32(v);
							}catch( Exception )
							{
								sval = Convert.ToString(v);
							}
							ret = true;
						}
						t.Next();
						v = muldiv(t);
						if (sval != null && s[0] == '+')
						{
							// Once joining strings, every later operand is appended as text.
							sval += Convert.ToString(v);
							continue;
						}
						try
						{
							int val2 = Convert.ToInt32(v);
							if (s[0] == '+') {
								val += val2;
							} else {
								val -= val2;
							}
						}
						catch (Exception e)
						{
							if (s[0] == '+') {
								// Seeds the string with the integer sum so far, so numbers already
								// added are kept.
								if ( sval == null ) { sval = val.ToString(); }
								sval += Convert.ToString(v);
							} else {
								throw e;
							}
						}
						continue;
				}
				break;
			}
			if (!ret) { return v; }
			if ( sval != null ) { return sval; }
			return val;
		}

		/// <summary>
		/// Integer-only; "/" and "%" by zero throw DivideByZeroException.
		/// </summary>
		Object muldiv(Script t )
		{
			Object v = factor( t );
			bool ret = false;
			int val = 0;
			while (true)
			{
				string s = t.CheckNext();
				switch(s)
				{
					case "*":
					case "/":
					case "%":
						if ( !ret )
						{
							val = Convert.ToInt32(v);
							ret = true;
						}
						t.Next();
						int val2 = Convert.ToInt32(factor(t));
						switch( s[0] ) {
							case '*':
								val *= val2;
								continue;
							case '/':
								val /= val2;
								continue;
							case '%':
								val %=  val2;
								continue;
						}
						break;
				}
				break;
			}
			if (!ret) { return v; }
			return val;
		}

		/// <summary>
		/// Parses a primary expression, then any trailing member access, call or index chain.
		/// </summary>
		Object factor(Script t)
		{
			string token = t.Next();
			Object v;

			if (token.Equals("-"))
			{
				v = -Convert.ToInt32( factor(t) );
			}
			else if (token.Equals("+")) {
				v = Convert.ToInt32(factor(t));
			}
			else if (token.Equals("!"))
			{
				v = !Convert.ToBoolean(factor(t));
			}
			else if (Char.IsDigit(token[0]) || token[0] == '-')
			{
				v = Int32.Parse(token);
			}
			else if (token.Equals("\""))
			{
				v = t.Next();
				t.Next();
			}
			else if (token.Equals("(")) {
				v = logic(t);
				if (!t.Next().Equals(")"))
				{
					throw new Exception("括弧演算子が閉じられていない");
				}
			}
			else if (token.Equals("typeof"))
			{
				if (!"(".Equals(t.Next()))
				{
					throw new Exception("typeofの呼び出しに(がない");
				}
				StringBuilder sb = new StringBuilder();
				// Type name tokens are concatenated without spaces, e.g. "System", ".", "Text"
				// gives "System.Text".
				do
				{
					sb.Append(t.Next());
				}while( !t.CheckNext().Equals(")") );
				if (!")".Equals(t.Next()))
				{
					throw new Exception("typeofの呼び出しの括弧が閉じられていない");
				}
				string fname = GetQuarifyName(t.Context, sb.ToString()).Name;
				v = null;
				foreach (Assembly i in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type tp = i.GetType(fname);
					if (tp != null)
					{
						v = tp;
						break;
					}
				}
			}
			else if (token.Equals("new"))
			{
				StringBuilder sb = new StringBuilder();
				string s = t.CheckNext();
				// Name ends at "(" for a constructor call or "[" for an array creation with
				// bracketed lengths.
				while (!s.Equals("(") && !s.Equals("["))
				{
					sb.Append(t.Next());
					s = t.CheckNext();
				}
				ClassName cname = GetQuarifyName(t.Context, sb.ToString());
				List<object>  cargs = null;
				bool isArray = MakeArguments(t, "new " + cname.Name, ref cargs);
				v = CallMember(cname, null, true, isArray, null, cargs.ToArray());
			}
			else if ( token.Equals("function" )) {
				string next = t.Next();
				string name;
				if (!next.Equals("(")) {
					name = next;
					if ( t.HasSymbol(name) || Char.IsDigit(name[0])) {
						throw new Exception("不正な関数名：" + name);
					}
					next = t.Next();
				} else {
					name = null;
				}
				if (!next.Equals("("))
				{
					throw new Exception("関数の括弧が無い：" + next);
				}
				List<string> nameIter = new List<string>();
				string param = t.CheckNext();
				if (")".Equals(param)) {
					t.Next();
				} else {
					do
					{
						param = t.Next();
						if (t.HasSymbol(param) || Char.IsDigit(param[0]))
						{
							throw new Exception("不正なパラメータ名：" + param);
						}
						nameIter.Add(param);
						param = t.Next();
					} while (",".Equals(param));
					if (!")".Equals(param))
					{
						throw new Exception("関数の括弧が閉じられていない");
					}
				}
				next = t.Next();
				Function func = null;
				if (!"{".Equals(next))
				{
					throw new Exception("関数の中括弧が無い：" + (name != null ? name : "<無名関数>"));
				}
				// Body start is remembered; the loop below moves past the matching "}" without
				// evaluating it.
				int ret = t.PC;
				int cnt = 0;
				while( cnt >= 0) {
					switch (t.CheckNext()) {
						case "{":
							cnt++;
							break;
						case "}":
							cnt--;
							break;
					}
					t.Next();
				}
				// The closure captures the Script; a call jumps to the body, runs it, then
				// restores the caller's position. The result is always null.
				func = (args) =>
				{
					if (nameIter.Count != args.Count) {
						throw new Exception("関数呼び出しの引数の数が合っていません");
					}
					// A call frame hides the caller's locals from the body.
					t.Context.CallPush();
					for (int i = nameIter.Count, j = 0; j < i; j++) {
						t.Context.LocalVar(nameIter[j], args[j]);
					}
					int pc = t.PC;
					t.PC = ret;
					statement(t);
					t.PC = pc;
					t.Context.CallPop();
					return null;
				};
				if ( name != null)  {
					// A named function is stored as a constant and cannot be reassigned later.
					t.Context.SetConst(name, func);
					v = null;
				} else {
					v = func;
				}
			}
			else if (t.CheckNext().Equals("="))
			{
				t.Next();
				t.Context[token] = v = logic(t);
			}
			else
			{
				v = t.Context[token];
			}
			for (string s = t.CheckNext(); s.Equals(".") || s.Equals("(") || s.Equals("["); s = t.CheckNext() )
			{
				bool isFunction = s[0] == '(';
				bool isArray = s[0] == '[';
				string member;
				List<object> args = null;
				if (isFunction)
				{
					member = null;
				} else if ( isArray ) {
					member = "Item";
				} else {
					t.Next();
					member = t.Next();
				}

				// After ".member", brackets are left to the next pass, which indexes the member's value.
				if ((isArray || !"[".Equals(t.CheckNext())) && !MakeArguments(t, member, ref args))
				{
					// Member without parentheses or brackets is a field or property read; args
					// stays null.
					isFunction = args != null;
				}
				if ( member == null )
				{
					Function f = v as Function;
					if ( f != null )
					{
						v = f(args);
					} else {
						// Delegates other than script functions are invoked by reflection; args
						// must not be null here.
						v = ((Delegate)v).DynamicInvoke(args.ToArray());
					}
				} else {
					Object value;
					// A trailing "=" after a field, property or indexer turns the access into a
					// store.
					if (!isFunction && t.CheckNext().Equals("="))
					{
						t.Next();
						value = logic(t);
					} else {
						value = null;
					}
					v = CallMember(v, member, isFunction, false, value, args == null ? null : args.ToArray());
				}
			}

			return v;
		}

		/// <summary>
		/// Reads "(a, b)" call arguments or one or more "[n]" groups. Returns true only for the
		/// bracket form; args stays null if neither follows.
		/// </summary>
		public bool MakeArguments(Script t, string member, ref List<object> args)
		{
			bool isArray = false;
			if (t.CheckNext().Equals("("))
			{
				t.Next();
				args = new List<object>();
				if (t.CheckNext()[0] != ')')
				{
					string next;
					while (true)
					{
						args.Add(logic(t));
						next = t.CheckNext();
						if (next[0] == ')')
						{
							break;
						}
						if (!next.Equals(","))
						{
							throw new Exception("引数の区切りがカンマでない:" + next);
						}
						t.Next();
					}
				}
				string c = t.Next(); //括弧
				if (!c.Equals(")"))
				{
					throw new Exception("関数呼び出しの括弧が閉じられていない:" + member);
				}
			}
			else if (t.CheckNext().Equals("["))
			{
				isArray = true;
				args = new List<object>();
				do
				{
					t.Next();
					args.Add(logic(t));
					if (!"]".Equals(t.Next()))
					{
						throw new Exception("配列型の要素数の括弧が閉じられていない");
					}
				}while ( t.CheckNext().Equals("["));
			}
			return isArray;
		}


		/// <summary>
		/// Resolves the first name segment through a ClassName bound in the context, then rewrites
		/// generics to CLR form, e.g. "List&lt;int&gt;" with List bound to
		/// System.Collections.Generic.List becomes "System.Collections.Generic.List`1[System.Int32]".
		/// </summary>
		public static ClassName GetQuarifyName(Context t, string name)
		{

			int index = name.IndexOf('.');
			int gindex = name.IndexOf('<');
			if (index < 0)
			{
				index = name.Length;
			}
			if (gindex < 0) {
				gindex = name.Length;
			}
			ClassName v = t[name.Substring(0, Math.Min(gindex, index))] as ClassName;
			if (v != null)
			{
				name = v.Name + name.Substring(Math.Min(gindex, index));
			}

			//総称型をフルネームに
			StringBuilder sb = new StringBuilder();
			int last = 0;
			for (; ; )
			{
				gindex = name.IndexOf('<', last);
				if (gindex < 0)
				{
					sb.Append(name.Substring(last));
					break;
				}
				int gindex2 = gindex + 1;
				int nest = 0;
				while (true)
				{
					var c = name[gindex2];
					if (c == '<') { nest++; }
					if (c == '>')
					{
						// Only the ">" matching the outer "<" ends the argument list; nested pairs
						// are counted.
						if (nest-- == 0)
						{
							break;
						}
					}
					gindex2++;
				}
				string[] genericArg = new string(name.Substring(gindex+1, gindex2 - gindex - 1).Where(ch => !" \t\n\r".Contains(ch)).ToArray()).Split(',');
				sb.Append(name.Substring(last, gindex - last));
				sb.Append("`" + genericArg.Length + "[" + string.Join(",", Array.ConvertAll(genericArg,
					(string s) => GetQuarifyName(t, s).Name)) + "]");
				last = gindex2 + 1;
			}
			return new ClassName( sb.ToString() );
		}


		/// <summary>
		/// ClassName targets are looked up as types and accessed statically, with v null. An
		/// unresolved ClassName on member access grows into a longer name, so namespaces can be
		/// walked like "System.Text".
		/// </summary>
		public static Object CallMember(Object v, string member, bool isFunction, bool isArray, Object setValue, Object[] args)
		{
			ClassName cn = v as ClassName;
			Type t;
			if (cn != null)
			{
				t = null;
				foreach (Assembly i in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = i.GetType(cn.Name);
					if (t != null)
					{
						break;
					}
				}
				v = null;
			}
			else
			{
				t = v.GetType();
			}
			if (isFunction)
			{
				if (isArray)
				{
					// For "new T[a][b]" each bracket counts as one dimension of a rectangular
					// array type.
					t = args.Length == 1 ? t.MakeArrayType() : t.MakeArrayType(args.Length);
				}
				bool ctorMode = member == null;
				int argsNum = args == null ? 0 : args.Length;
				IEnumerable<MethodBase> minfo = (ctorMode ? ((IEnumerable<MethodBase>)t.GetConstructors().Where(i => i.GetParameters().Length == argsNum)) :
					t.GetMethods().Where( i => i.GetParameters().Length == argsNum && i.Name.Equals(member) )).Cast<MethodBase>();
				foreach (var i in minfo)
				{
					ParameterInfo[] pars = i.GetParameters();
					int j = 0;
					foreach( var p in pars)
					{
						// A null argument matches only reference or nullable parameter types. The
						// first overload whose parameters all match wins.
						if (args[j] == null ? (!p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null) : p.ParameterType.IsAssignableFrom(args[j].GetType())) {
							j++;
						} else {
							break;
						}
					}
					if ( j == args.Length )
					{
						if (ctorMode)
						{
							// Value types go through Activator since their constructors are
							// created by that call.
							if (t.IsValueType)
							{
								return System.Activator.CreateInstance(t, args);
							}
							else
							{
								return ((ConstructorInfo)i).Invoke(args);
							}
						}
						else
						{
							return i.Invoke(v, args);
						}
					}
				}
				// Value types have no declared parameterless constructor, so a no-argument "new"
				// falls back here.
				if (ctorMode && t.IsValueType)
				{
					if ( args == null || args.Length == 0 )
					{
						return System.Activator.CreateInstance(t);
					}
				}
				StringBuilder af = new StringBuilder(member);
				af.Append("(");
				for (int i = 0; i < argsNum; i++)
				{
					if (args[i] != null)
					{
						af.Append(args[i].GetType().Name);
					}
					if (argsNum - 1 != i)
					{
						af.Append(", ");
					}
				}
				af.Append(")");
				throw new System.Reflection.AmbiguousMatchException("指定のメソッドは見つかりませんでした:" + af.ToString());
			}
			else
			{
				if (cn != null && t == null)
				{
					return cn.Concat( member );
				}
				FieldInfo fi = null;
				Object ret = null;
				try
				{
					fi = t.GetField(member);
				}
				catch (ArgumentException) { }
				catch (NotSupportedException) { }

				// Fields are tried before properties. A null setValue means read, so null cannot
				// be stored.
				if (fi != null)
				{
					if (setValue != null)
					{
						fi.SetValue(v, ret = setValue);
					}
					else
					{
						ret = fi.GetValue(v);
					}
				}
				else
				{
					PropertyInfo pi = null;
					try
					{
						if (args == null)
						{
							pi = t.GetProperty(member);
						}
						else
						{
							Array a = v as Array;
							if (a != null)
							{
								int[] cda = Array.ConvertAll(args, o => Convert.ToInt32(o));
								if (setValue != null)
								{
									a.SetValue(ret = setValue, cda);
								}
								else
								{
									ret = a.GetValue(cda);
								}
							}
							else
							{
								foreach (PropertyInfo i in t.GetProperties().Where( i => 
									i.Name.Equals(member) && i.GetGetMethod().GetParameters().Length == args.Length) )
								{
									ParameterInfo[] pars = i.GetGetMethod().GetParameters();
									int j = 0;
									foreach (var p in pars)
									{
										if (args[j] == null ? typeof(System.Nullable).IsAssignableFrom(p.ParameterType) : 
											p.ParameterType.IsAssignableFrom(args[j].GetType()))
										{
											j++;
										}
										else
										{
											break;
										}
									}
									if (j == args.Length)
									{
										pi = i;
										break;
									}
								}
							}
						}
					}
					catch (AmbiguousMatchException) { }
					catch (ArgumentNullException) { }
					if (pi != null)
					{
						if (setValue != null)
						{
							pi.SetValue(v, setValue, args);
						}
						// After a set, the property is read back and that becomes the result.
						ret = pi.GetValue(v, args);
					}
				}
				if ( cn != null && ret == null )
				{
					return cn.Concat(member);
				}
				return ret;
			}
		}
	}
}
