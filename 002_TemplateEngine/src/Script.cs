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
		/// After a decided &amp;&amp; or || the right side is still in the token stream; this skips
		/// it. It stops at a top-level ",", an unmatched ")", or an identifier or literal right
		/// after an operand, which starts the next statement.
		/// </summary>
		public void SkipShortCircuit()
		{
			string op = CheckNext();
			if (op.Equals("&&") || op.Equals("||"))
			{
				Next();
				bool last =  IsIdentify(Next());
				int nest = 0;
				while ( !(op = CheckNext()).Equals(SENTINEL) )
				{
					bool isOp;
					if (op[0] == '(') {
						isOp = true;
						nest++;
					} else {
						isOp = op[0] != '"' && !HasSymbol(op);
					}
					if (op[0] == ')' && nest-- == 0)
					{
						break;
					}
					if (nest == 0)
					{
						if (op[0] == ',')
						{
							break;
						}
						else if (isOp)
						{
							if (last)
							{
								break;
							}
						}
					}
					Next();
					// A ")" counts as an operand end, so a following identifier begins a new
					// statement.
					last = op[0] == ')' ? true : isOp;
				}
			}
		}

    }


}
