using System;
using System.Collections.Generic;
using TemplateEngine;
using Xunit;
using TE = TemplateEngine.TemplateEngine;

namespace TemplateEngineTests
{
    public class Person
    {
        public string Name { get; set; } = "Alice";
        public List<string> Tags { get; } = new List<string> { "a", "b" };
        public string[] Arr = { "x", "y" };
        public string Greet(string who) => "Hi " + who;
    }

    public class TemplateEngineTests
    {
        // Renders through the public API with a fixed set of values.
        static string Render(string template)
        {
            var e = new TE();
            e.AddValue("p", new Person());
            e.AddValue("n", 5);
            e.AddValue("t", true);
            e.AddValue("f", false);
            e.AddValue("l", new List<string> { "a", "b" });
            e.AddValue("d", new Dictionary<string, int> { ["k"] = 1, ["m"] = 2 });
            e.AddValue("codeName", "ABC");
            e.AddValue("planet", "Earth");
            e.AddValue("crlf", "x\r\ny");
            e.Template = template;
            return e.Generate();
        }

        // Values, constants, members and methods by reflection, .NET types, rendered once.
        [Fact]
        public void RenderOnce()
        {
            var e = new TE();
            e.AddValue("p", new Person());
            e.SetConst("PI100", 314);
            e.Template = "<*using System*><*p.Greet(p.Name.ToUpper())*> <*PI100 + 1*> <*Math.Max(3, 9)*> "
                + "<*typeof(int).Name*> <*new string(\"ab\".ToCharArray())*>";
            Assert.Equal("Hi ALICE 315 9 Int32 ab", e.Generate());
        }

        // Compile once, generate many times with new values; CRLF in gives CRLF out.
        [Fact]
        public void CompileOnceGenerateMany()
        {
            var ct = TE.compile("Dear <*who*>,\r\n<*if vip*>\r\nVIP!\r\n<*/if*>\r\nbye\r\n");
            var e = new TE();
            e.AddValue("who", "Ann");
            e.AddValue("vip", true);
            Assert.Equal("Dear Ann,\r\nVIP!\r\nbye\r\n", e.Generate(ct));
            e.AddValue("who", "Ben");
            e.AddValue("vip", false);
            Assert.Equal("Dear Ben,\r\nbye\r\n", e.Generate(ct));
        }

        // A tag alone on its line takes the blanks and newline before it; the newline after stays.
        [Theory]
        [InlineData("a\n<*n*>\nb", "a5\nb")]
        [InlineData("a\n  <*if t*>\nin\n<*/if*>\nb", "a\nin\nb")]
        [InlineData("a <*n*> b", "a 5 b")]
        [InlineData("a\n<*n*> b", "a\n5 b")]
        public void WhitespaceRule(string template, string expected) => Assert.Equal(expected, Render(template));

        // LF templates keep LF; CRLF templates widen every newline once, values included.
        [Theory]
        [InlineData("a\n<*crlf*>\nb", "ax\r\ny\nb")]
        [InlineData("a\r\n<*crlf*>\r\nb", "ax\r\ny\r\nb")]
        [InlineData("a\r\n<*\"1\\n2\"*>\r\nb", "a1\r\n2\r\nb")]
        public void LineEndings(string template, string expected) => Assert.Equal(expected, Render(template));

        [Theory]
        [InlineData("<*for l : v*>[<*v*>]<*/for*>", "[a][b]")]
        [InlineData("<*for l : i => v*><*i*>=<*v*>,<*/for*>", "0=a,1=b,")]
        [InlineData("<*for d : k => v*><*k*>=<*v*>,<*/for*>", "k=1,m=2,")]
        [InlineData("<*for d : v*><*v*>,<*/for*>", "1,2,")]
        [InlineData("<*for \"xy\" : c*>(<*c*>)<*/for*>", "(x)(y)")]
        public void For_OverListDictionaryAndEnumerable(string template, string expected)
            => Assert.Equal(expected, Render(template));

        [Theory]
        [InlineData("<*if n > 2*>big<*/if*>", "big")]
        [InlineData("<*if n > 5*>big<*/if*>", "")]
        [InlineData("<*if n*>nonzero<*/if*>", "nonzero")]
        [InlineData("<*if null*>x<*/if*>", "")]
        [InlineData("<*if t*>A<*if f*>B<*/if*>C<*/if*>", "AC")]
        public void If(string template, string expected) => Assert.Equal(expected, Render(template));

        [Theory]
        [InlineData("<*code*>\nvar a = 3, who = \"W\"\nfunction hello(x) { <*plane*>Hello <*x*>! <*/plane*>\n }\n"
            + "hello(who) a = a * 2 a > 5 && hello(\"big\") a > 50 && hello(\"no\")\n<*/code*>|<*a*>", "Hello W! Hello big! |6")]
        [InlineData("<*code*> var h = function (x) { <*plane*>[<*x*>]<*/plane*>\n } h(1) h(\"b\") <*/code*>", "[1][b]")]
        [InlineData("<*plane*>p<*n*><*/plane*>", "p5")]
        public void CodeFunctionPlane(string template, string expected) => Assert.Equal(expected, Render(template));

        // A character the tokenizer does not know throws when the template is set; running out of
        // tokens while evaluating prints nothing.
        [Theory]
        [InlineData("x<*a ? b*>y")]
        [InlineData("<*if a ? b*>y<*/if*>")]
        [InlineData("x<*\"open*>y")]
        public void BadToken_Throws(string template) => Assert.Throws<TokenException>(() => Render(template));

        [Fact]
        public void MissingToken_PrintsNothing() => Assert.Equal("xy", Render("x<*1 +*>y"));

        // Only the exact words code and plane open blocks.
        [Theory]
        [InlineData("x=<*codeName*>.", "x=ABC.")]
        [InlineData("x=<*planet*>.", "x=Earth.")]
        [InlineData("x=<*code*> <*plane*>c<*/plane*> <*/code*>.", "x=c.")]
        public void CodeAndPlaneNeedWholeWord(string template, string expected)
            => Assert.Equal(expected, Render(template));

        // Once "+" joins strings, every later operand is appended as text.
        [Theory]
        [InlineData("<*\"Total: \" + n*>", "Total: 5")]
        [InlineData("<*1 + \"a\" + 2*>", "1a2")]
        [InlineData("<*\"a\" + \"1\"*>", "a1")]
        [InlineData("<*1 + 2 + \"a\"*>", "3a")]
        [InlineData("<*n - 2 + 1*>", "4")]
        public void PlusJoinsStrings(string template, string expected) => Assert.Equal(expected, Render(template));

        // && binds tighter than ||, and a decided operand is skipped, not the rest of the chain.
        [Theory]
        [InlineData("<*false && true || true*>", "True")]
        [InlineData("<*f || t && f*>", "False")]
        [InlineData("<*true || f && false*>", "True")]
        [InlineData("<*if (t || f) && t*>yes<*/if*>", "yes")]
        [InlineData("<*string.Concat(\"x\", f && t, (false && t.Foo(1, \"(\")))*>", "xFalseFalse")]
        [InlineData("<*code*>function g(x) { <*plane*>[<*x*>]<*/plane*>\n } false && g(\"\") || g(1) true || g(2) g(3)<*/code*>",
            "[1][3]")]
        [InlineData("<*code*>var z = 1 false && z = 2 true && z = 3<*/code*><*z*>", "3")]
        public void LogicChains(string template, string expected) => Assert.Equal(expected, Render(template));

        // Brackets after a member index the member's value.
        [Theory]
        [InlineData("<*p.Tags[1]*> <*p.Tags.Count*> <*(p.Tags)[0]*>", "b 2 a")]
        [InlineData("<*p.Arr[1]*>", "y")]
        [InlineData("<*p.Arr[0] = \"q\"*><*p.Arr[0]*>", "qq")]
        public void MemberThenIndex(string template, string expected) => Assert.Equal(expected, Render(template));

        // Generic types imported by using are found by their plain name.
        [Theory]
        [InlineData("<*using System.Collections.Generic*><*code*>var x = new List<int>() x.Add(4) x.Add(5)"
            + "<*plane*><*x.Count*><*/plane*><*/code*>", "2")]
        [InlineData("<*using System.Collections.Generic*><*new Dictionary<string, List<int>>().Count*>", "0")]
        [InlineData("<*using System*><*new Tuple<int, string>(1, \"a\").Item2*>", "a")]
        public void UsingGenericTypes(string template, string expected) => Assert.Equal(expected, Render(template));

        // A tag alone on its line inside code is a call of its own, not glued to the line before.
        [Fact]
        public void TagOnItsOwnLineInCode()
            => Assert.Equal("A", Render("<*code*>\nvar a = \"A\"\nvar b = a\n<*b*>\n<*/code*>"));

        // A script function sees its parameters and the engine's values, not its caller's locals, and
        // assigning such a name makes its own variable.
        [Theory]
        [InlineData("<*code*>function show() { <*plane*>[<*secret*><*n*>]<*/plane*>\n }"
            + " function outer() { var secret = \"leak\" show() } outer() show()<*/code*>", "[5][5]")]
        [InlineData("<*code*>function set() { secret = \"mine\" <*plane*>[<*secret*>]<*/plane*>\n }"
            + " function outer() { var secret = \"kept\" set() <*plane*>[<*secret*>]<*/plane*>\n } outer()<*/code*>", "[mine][kept]")]
        public void FunctionDoesNotSeeCallerLocals(string template, string expected) => Assert.Equal(expected, Render(template));

        // A null argument matches a reference parameter.
        [Fact]
        public void NullArgumentPicksAReferenceParameter() => Assert.Equal("True", Render("<*string.IsNullOrEmpty(null)*>"));
    }
}
