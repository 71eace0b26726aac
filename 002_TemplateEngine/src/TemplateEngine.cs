/*
 * Compiles text that contains <* ... *> tags into a list of Element objects, then renders them
 * against a shared Context of values and constants. The static compile walks the text. It turns
 * literal runs into Plane elements and each tag into a Variable, If, For, PlaneTag, Using or Code
 * element, and it recurses for block tags until a tag starting with '/' returns the consumed
 * length. Generate calls Run, which joins each element's output in list order. For pushes and pops
 * a scope around its loop, and Code binds its nested elements as callable constants while its
 * expression runs. Text holding both '\r' and '\n' is compiled with every '\r' removed, and the
 * output is widened back to "\r\n".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TemplateEngine
{
    /// <summary>
    /// Holds a compile result apart from any engine. Both members are implemented explicitly
    /// against GetCompiled, so they are reachable only through that protected internal interface,
    /// as Generate(CompiledTemplate) does.
    /// </summary>
    public class CompiledTemplate : TemplateEngine.GetCompiled
    {
        List<TemplateEngine.Element> TemplateEngine.GetCompiled.code { get; set; }
        bool TemplateEngine.GetCompiled.IsCRLF { get; set; }
    }

    public class TemplateEngine
    {
        private string tmpl;
        private List<Element> compiled;
        /// <summary>
        /// Shared by every Generate call, so values from AddValue and constants set by Using tags
        /// stay in place between runs.
        /// </summary>
        private Context ctxt;
        /// <summary>
        /// True when the set template held both '\r' and '\n'; tmpl is then stored without any
        /// '\r'.
        /// </summary>
        private bool IsCRLF;

        public TemplateEngine()
        {
            compiled = new List<Element>();
            ctxt = new Context();
            // The base scope is pushed before any constant is set; the constants make the literals
            // and type keywords usable inside tag expressions.
            ctxt.Push();
            ctxt.SetConst("false", false);
            ctxt.SetConst("true", true);
            ctxt.SetConst("null", null);
            ctxt.SetConst("ClassName", new ClassName("TemplateEngine.ClassName"));
            ctxt.SetConst("byte", new ClassName(typeof(byte).FullName));
            ctxt.SetConst("short", new ClassName(typeof(short).FullName));
            ctxt.SetConst("int", new ClassName(typeof(int).FullName));
            ctxt.SetConst("long", new ClassName(typeof(long).FullName));
            ctxt.SetConst("float", new ClassName(typeof(float).FullName));
            ctxt.SetConst("double", new ClassName(typeof(double).FullName));
            ctxt.SetConst("string", new ClassName(typeof(string).FullName));
            ctxt.SetConst("object", new ClassName(typeof(object).FullName));
        }

        public string Template
        {
            // Restores CRLF line ends from the '\r'-free stored text.
            get { return IsCRLF ? tmpl.Replace("\n", "\r\n") : tmpl; }
            set
            {
                // Any '\r' together with any '\n' marks the whole text as CRLF, and then every
                // '\r' is dropped, including lone ones.
                IsCRLF = value.Contains('\r') && value.Contains('\n');
                tmpl = IsCRLF ? value.Replace("\r", "") : value;
                int offset = 0;
                compile(compiled, tmpl, ref offset);
            }
        }

        public void AddValue(string key, object value)
        {
            // Tag expressions read values only when Generate runs, so values can be added after
            // the template is set.
            ctxt[key] = value;
        }

        public void SetConst(string key, object value)
        {
            ctxt.SetConst(key, value);
        }

        const string BEGIN_LOGIC = "<*";
        const string END_LOGIC = "*>";
        /// <summary>
        /// A keyword such as for or if counts only when one of these characters follows it;
        /// otherwise the tag is treated as a variable.
        /// </summary>
        const string TAG_SEPARATORS = " \r\n\t";

        public string Generate()
        {
            string ret = Run(compiled, ctxt);
            // Values may already hold "\r\n"; they are narrowed first so they are not widened twice.
            return IsCRLF ? ret.Replace("\r\n", "\n").Replace("\n", "\r\n") : ret;
        }

        /// <summary>
        /// Renders a template built by the static compile with this engine's values and constants,
        /// so one compiled template can be rendered by different engines.
        /// </summary>
        public string Generate(CompiledTemplate code)
        {
            GetCompiled gc = code;
            string ret = Run(gc.code, ctxt);
            return gc.IsCRLF ? ret.Replace("\r\n", "\n").Replace("\n", "\r\n") : ret;
        }

        /// <summary>
        /// Compiles without an engine, using the same CRLF rule as the Template setter. The
        /// anonymous counter starts at zero on each call, so generated names are unique only within
        /// one compile.
        /// </summary>
        public static
        CompiledTemplate compile(string tmpl)
        {
            CompiledTemplate it = new CompiledTemplate();
            GetCompiled gc = it;
            gc.IsCRLF = tmpl.Contains('\r') && tmpl.Contains('\n');
            tmpl = gc.IsCRLF ? tmpl.Replace("\r", "") : tmpl;

            gc.code = new List<Element>();
            int anonymousCount = 0;
            compile(gc.code, tmpl, ref anonymousCount);
            return it;
        }

        private static bool IsBlank(char ch)
        {
            // Only space and tab count here; newlines are checked separately so that trimming
            // stops at the line end.
            return ch == ' ' || ch == '\t';
        }

        private static bool IsNewline(char ch)
        {
            // Only '\n' is checked, since CRLF text has its '\r' removed before compiling.
            return ch == '\n';
        }

        /// <summary>
        /// Appends elements for tmpl to compiled and returns how many characters were consumed.
        /// That is the index just past a closing tag starting with '/', or the whole length when
        /// the text runs out. Block callers pass the rest of the text and add the return value to
        /// their own offset.
        /// </summary>
        private static
        int compile(List<Element> compiled, string tmpl, ref int anonymousCount)
        {
            int offset = 0;
            int offset2;
            int beginLogic;
            int endLogic;
            string logic;
            while (true)
            {
                beginLogic = tmpl.IndexOf(BEGIN_LOGIC, offset);
                if (beginLogic < 0)
                {
                    break;
                }
                offset2 = beginLogic + BEGIN_LOGIC.Length;
                endLogic = tmpl.IndexOf(END_LOGIC, offset2);
                if (endLogic < 0)
                {
                    // A '<*' with no '*>' after it stays literal text through the Plane added
                    // after the loop.
                    break; ///終了タグがない。
                }
                logic = tmpl.Substring(offset2, endLogic - offset2);

                string s;
                ///if, for, code等のタグなら、その前後の行の空白、改行を消す必要がある。

                int offsetBegin = beginLogic;
                int offsetEnd = endLogic + END_LOGIC.Length;
                // Walks back over blanks before the tag; offsetBegin ends on the first other
                // character, or on index 0.
                while (0 < offsetBegin && IsBlank(tmpl[--offsetBegin])) { }
                while (offsetEnd < tmpl.Length && IsBlank(tmpl[offsetEnd])) { ++offsetEnd; }
                // When a tag sits alone on its line, the newline and indent before it are dropped,
                // for every tag kind. Example: "a\n  <*x*>\nb" gives offsetBegin 1 and s "a", so
                // the output is "a", then x's value, then "\nb". Blanks after the tag stay,
                // because offset is set just past '*>' and not to offsetEnd.
                if (IsNewline(tmpl[offsetBegin]))
                {
                    if(tmpl.Length == offsetEnd || IsNewline(tmpl[offsetEnd]))
                        s = tmpl.Substring(offset, offsetBegin - offset); ///タグの前に改行がある場合はそれも消す。
                    else
                        s = tmpl.Substring(offset, beginLogic - offset);
                }
                else
                    s = tmpl.Substring(offset, beginLogic - offset);

                // An empty literal run, as between two adjacent tags, adds no element.
                if (0 < s.Length)
                { compiled.Add(new Plane(s)); }
                offset = endLogic + END_LOGIC.Length;
                if (0 < logic.Length)
                {
                    // A closing tag ends this nested call. No trailing Plane is added, and the
                    // caller continues after the returned offset.
                    if (logic[0] == '/')
                    {
                        return offset;
                    }
                    else if (logic.StartsWith("for") && 4 < logic.Length && TAG_SEPARATORS.Contains(logic[3]))
                    {
                        For it = new For(logic);
                        // The body is compiled from a substring, so the returned length is
                        // relative to offset; it covers the body and its closing tag.
                        offset += it.compile(tmpl.Substring(offset), ref anonymousCount);
                        compiled.Add(it);
                    }
                    else if (logic.StartsWith("if") && 3 < logic.Length && TAG_SEPARATORS.Contains(logic[2]))
                    {
                        If it = new If(logic);
                        offset += it.compile(tmpl.Substring(offset), ref anonymousCount);
                        compiled.Add(it);
                    }
                    else if (logic.StartsWith("plane") && (logic.Length == 5 || TAG_SEPARATORS.Contains(logic[5])))
                    {
                        // The body is compiled and rendered just like top-level text, and tags
                        // inside it are still processed.
                        PlaneTag it = new PlaneTag();
                        offset += it.compile(tmpl.Substring(offset), ref anonymousCount);
                        compiled.Add(it);
                    }
                    else if (logic.StartsWith("using") && 6 < logic.Length && TAG_SEPARATORS.Contains(logic[5]))
                    {
                        // Takes no body and no closing tag. The types are looked up now but bound
                        // only when the element runs.
                        Using it = new Using(logic);
                        compiled.Add(it);
                    }
                    else if (logic.StartsWith("code") && (logic.Length == 4 || TAG_SEPARATORS.Contains(logic[4])))
                    {
                        List<Element> inner = new List<Element>();
                        // The body is compiled first. Its literal text becomes the code itself,
                        // and each other element becomes a call to a generated name.
                        offset += compile(inner, tmpl.Substring(offset), ref anonymousCount);
                        List<Code.InnerElement> innerElement = new List<Code.InnerElement>();
                        StringBuilder code = new StringBuilder();
                        Plane tmp;
                        foreach (Element el in inner)
                        {
                            tmp = el as TemplateEngine.Plane;
                            if (tmp == null)
                            {
                                // anonymousCount is passed by ref through all nested compiles, so
                                // every generated name is unique within one compile. Example: two
                                // tags in a code block become "_anonymous0()" and "_anonymous1()".
                                // The blank keeps the call apart from the text before it.
                                string s2 = "_anonymous" + (anonymousCount++);
                                innerElement.Add(new Code.InnerElement(s2, el));
                                code.Append(" " + s2);
                                code.Append("()");
                            }
                            else
                                code.Append(tmp.Generate(null)); ///ctxtは利用しないはず。
                        }
                        // The Code element outputs only what its generated calls append; the
                        // literal text is evaluated, not printed.
                        compiled.Add(new Code(code.ToString(), innerElement));
                    }
                    else
                    {
                        // Any other tag, including an unknown keyword, is an expression whose
                        // value is printed.
                        compiled.Add(new Variable(logic));
                    }
                    continue;
                }
                else
                {
                    // An empty tag "<**>" also becomes a Variable, with an empty expression.
                    compiled.Add(new Variable(logic));
                    continue;
                }
            }
            // After the last tag the rest is literal text. An unclosed block also ends here, so it
            // takes the rest of the template.
            compiled.Add(new Plane(tmpl.Substring(offset)));
            return tmpl.Length;
        }

        private static
        string Run(List<Element> compiled, Context ctxt)
        {
            StringBuilder sb = new StringBuilder();
            // Elements share one context and run in order, so constants set by an earlier Using
            // element are visible to later ones.
            foreach (Element el in compiled)
            {
                sb.Append(el.Generate(ctxt));
            }
            return sb.ToString();
        }

        private class Plane : PlaneBase
        {
            public Plane(string t) : base(t) { }
        }

        /// <summary>
        /// Groups a body up to its closing tag and renders it with the same context; its content is
        /// compiled by the same function as top-level text.
        /// </summary>
        private class PlaneTag : Element
        {
            List<Element> statements;
            public PlaneTag()
            {
                statements = new List<Element>();
            }

            public string Generate(Context ctxt)
            {
                return Run(statements, ctxt);
            }

            public int compile(string p, ref int anonymousCount)
            {
                return TemplateEngine.compile(statements, p, ref anonymousCount);
            }
        }

        /// <summary>
        /// Returns its text unchanged and ignores the context, which is why a Plane can be rendered
        /// with null while a code block compiles.
        /// </summary>
        private class PlaneBase : Element
        {
            string text;
            public PlaneBase(string t)
            {
                text = t;
            }

            public string Generate(Context ctxt)
            {
                return text;
            }
        }

        
        private class Variable : Element
        {
            private Expression expression;

            public Variable(string code)
            {
                expression = new Expression(code);
            }

            public string Generate(Context ctxt)
            {
                try
                {
                    // A bad character already throws when the template is set; an expression that
                    // runs out of tokens while it is evaluated prints nothing.
                    return expression.Calculate<string>(ctxt);
                }
                catch (TokenException) { }
                return string.Empty;
            }
        }

        private class Using : Element
        {
            private List<Type> types;

            public Using(string nameSpace)
            {
                types = new List<Type>();
                // Drops the keyword and all whitespace, so " System . Text" becomes "System.Text".
                nameSpace = new String(nameSpace.Substring(5).Where(ch => !" \t\n\r".Contains(ch)).ToArray());
                // Only assemblies already loaded when the tag is compiled are searched.
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Some runtimes throw when a dynamic assembly is asked for its exported types.
                    if (asm.IsDynamic)
                        continue;
                    foreach (var type in asm.GetExportedTypes())
                    {
                        var c = type.Namespace;
                        // Types in the global namespace have a null Namespace and are skipped.
                        if (c == null)
                            continue;
                        // StartsWith together with Equals matches only the exact namespace, so
                        // nested namespaces are not imported.
                        if (c.StartsWith(nameSpace) && c.Equals(nameSpace))
                        {
                            types.Add(type);
                        }
                    }
                }
            }

            public string Generate(Context ctxt)
            {
                foreach (var type in types)
                {
                    // Imported types are set as constants when the tag runs, not when it is
                    // compiled, so they are only visible to elements that come after the tag.
                    // A generic type is bound without its arity ("List`1" as List), which
                    // GetQuarifyName adds back from the type arguments.
                    string name = type.Name, full = type.FullName;
                    if (name.Contains('`')) { name = name.Remove(name.IndexOf('`')); full = full.Remove(full.LastIndexOf('`')); }
                    ctxt.SetConst(name, new ClassName(full));
                }
                return string.Empty;
            }
        }

        private class Code : Element
        {
            Expression expression;
            List<InnerElement> innerElement;
            public Code(string code, List<InnerElement> innerElement)
            {
                this.expression = new Expression(code);
                this.innerElement = innerElement;
            }

            public string Generate(Context ctxt)
            {
                var sb = new StringBuilder();

                // Each generated name is bound to an Action that renders its element into sb, so
                // output follows the order in which the code calls the names.
                foreach (var e in innerElement)
                {
                    var target = e.elem;
                    ctxt.SetConst(e.name, new Action(() => { sb.Append(target.Generate(ctxt)); }));
                }
                // The bindings above must be in place before this call runs the code text.
                expression.CalculateAll(ctxt);
                foreach (var e in innerElement)
                {
                    // Resetting the names means the Actions, which capture this run's sb, are not
                    // kept in the context after the run.
                    ctxt.SetConst(e.name, null);
                }
                return sb.ToString();
            }

            /// <summary>
            /// Pairs a generated name with the element it stands for; it is built during compile
            /// and read when the Code element runs.
            /// </summary>
            public struct InnerElement
            {
                public string name;
                internal Element elem;

                internal InnerElement(string name, Element elem)
                {
                    this.name = name;
                    this.elem = elem;
                }
            }
        }

        private class If : Element
        {
            Expression expression;
            List<Element> statements;

            public If(string code)
            {
                statements = new List<Element>();
                // Drops "if"; the rest, including its leading separator, is the condition.
                expression = new Expression(code.Substring(2));
            }

            public string Generate(Context ctxt)
            {
                try
                {
                    // A condition that runs out of tokens while it is evaluated counts as false.
                    if (expression.Calculate<bool>(ctxt))
                    {
                        return Run(statements, ctxt);
                    }
                }
                catch (TokenException) { }
                return string.Empty;
            }

            public int compile(string p, ref int anonymousCount)
            {
                return TemplateEngine.compile(statements, p, ref anonymousCount);
            }
        }

        private class For : Element
        {
            Expression expression;
            string key;
            string value;
            List<Element> statements;

            public For(string code)
            {
                statements = new List<Element>();
                // The tag needs a ':', since last - 3 is passed to Substring as a length. Example:
                // "for items : k => v" gives expression " items ", key "k" and value "v", while
                // "for items : v" sets only value "v".
                var last = code.LastIndexOf(':');
                this.expression = new Expression(code.Substring(3, last - 3));
                var m = VARS.Match(code.Substring(last + 1));
                if (m.Success)
                {
                    if (m.Groups[(int)RegexAccess.Value].Success)
                    {
                        key = m.Groups[(int)RegexAccess.KeyOrValue].Value; 
                        value = m.Groups[(int)RegexAccess.Value].Value;
                    }
                    else
                    {
                        value = m.Groups[(int)RegexAccess.KeyOrValue].Value; 
                    }
                }
            }

            /// <summary>
            /// After ':' there must be at least one whitespace, then one identifier, optionally
            /// followed by "=&gt;" and a second identifier; anything after that is ignored.
            /// </summary>
            static Regex VARS = new Regex(@"^[ \r\n\t]+([a-z_][a-z_0-9]*)([ \r\n\t]*\=\>[ \r\n\t]*([a-z_][a-z_0-9]*))?.*$", RegexOptions.IgnoreCase);

            enum RegexAccess
            {
                /// <summary>
                /// Group 2 is the optional "=&gt;" part, so the second name is group 3.
                /// </summary>
                KeyOrValue = 1,
                Value = 3
            }

            public string Generate(Context ctxt)
            {
                var val = expression.Calculate(ctxt);
                // The new scope holds the loop variables so they stay local to the body; Pop
                // removes them afterwards.
                ctxt.Push();
                StringBuilder sb = new StringBuilder();
                // IDictionary and IList are checked before IEnumerable because both also implement
                // it; this order decides whether a key is available.
                if (val is System.Collections.IDictionary)
                {
                    foreach (System.Collections.DictionaryEntry item in val as System.Collections.IDictionary)
                    {
                        if (key != null)
                            ctxt.LocalVar(key, item.Key);
                        ctxt.LocalVar(value, item.Value);
                        sb.Append(Run(statements, ctxt));
                    }
                }
                else if (val is System.Collections.IList)
                {
                    var list = val as System.Collections.IList;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        if (key != null)
                            ctxt.LocalVar(key,i.ToString());
                        ctxt.LocalVar(value, list[i]);
                        sb.Append(Run(statements, ctxt));
                    }
                }
                else if (val is System.Collections.IEnumerable)
                {
                    // Plain sequences bind only the value, and a key named in the tag is not set.
                    // A string reaches this branch and loops over its chars.
                    var objs = val as System.Collections.IEnumerable;
                    foreach (var item in objs)
                    {
                        ctxt.LocalVar(value, item);
                        sb.Append(Run(statements, ctxt));
                    }
                }
                else
                    throw new ArgumentException("ループできるのはIEnumerableオブジェクトです。");
                ctxt.Pop();
                return sb.ToString();
            }

            public int compile(string p, ref int anonymousCount)
            {
                return TemplateEngine.compile(statements, p, ref anonymousCount);
            }
        }

        /// <summary>
        /// Each compiled piece renders itself to a string against the context; Run joins the
        /// pieces.
        /// </summary>
        protected internal interface Element
        {
            string Generate(Context ctxt);
        }

        protected internal interface GetCompiled
        {
            List<Element> code { get; set; }
            bool IsCRLF { get; set; }
        }
    }

    /// <summary>
    /// Variable and If catch only this type, so any other exception from an expression passes out
    /// of Generate.
    /// </summary>
    public class TokenException : Exception
    {
        public TokenException(string msg) : base(msg) { }
    }
}
