using System;

namespace TemplateEngine
{
    /// <summary>
    /// Tokenizer with the engine's operator set. SENTINEL is appended to every script so parsing
    /// can detect the end without running out of tokens.
    /// </summary>
    public class Script : Tokenizer
    {
        public static String SENTINEL = "@番";
        private static System.String[] Symbols= { "<",">","<=",">=","==","!=","&&","||","=","+","-","*","/","%","(",")",".",",","!","[","]","{","}",SENTINEL };

        public Script(string s) : base( s + SENTINEL, Symbols)
        {
        }

        public Context Context{ get; private set; }

        public void Reset( Context ctxt )
        {
            this.Context = ctxt;
            Reset();
        }

		public bool IsIdentify( string id )
		{
			return !HasSymbol(id) && !Char.IsDigit(id[0]);
		}

		/// <summary>
		/// Skips, unevaluated, the right operand of a decided &amp;&amp; or ||. It stops before a
		/// top-level "||" (and "&amp;&amp;" when stopAtAnd), ",", an unmatched ")", "]" or "}", or an
		/// identifier or literal right after an operand, which starts the next statement. After a
		/// top-level "=" the rest is the assigned value, so "&amp;&amp;" and "||" no longer stop it.
		/// </summary>
		public void SkipShortCircuit(bool stopAtAnd)
		{
			int nest = 0;
			bool afterOperand = false, assign = false;
			string op;
			while (!(op = CheckNext()).Equals(SENTINEL))
			{
				bool operand = !HasSymbol(op); // identifier, number or the quote of a string
				if (nest == 0 && (op == "," || op == ")" || op == "]" || op == "}" || afterOperand && operand
					|| !assign && (op == "||" || stopAtAnd && op == "&&")))
				{
					break;
				}
				Next();
				if (op == "(" || op == "[" || op == "{") { nest++; }
				else if (op == ")" || op == "]" || op == "}") { nest--; }
				else if (op == "=" && nest == 0) { assign = true; }
				else if (op == "\"") { Next(); Next(); } // string contents and closing quote
				afterOperand = op == ")" || op == "]" || op == "}" || operand && op != "new" && op != "function";
			}
		}

    }


}
