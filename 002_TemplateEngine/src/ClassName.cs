using System.Security.Cryptography.X509Certificates;

namespace TemplateEngine
{
    /// <summary>
    /// Holds a dotted type name; Concat appends ".member", e.g. "System" + "Text" gives
    /// "System.Text".
    /// </summary>
    public class ClassName
    {

        public ClassName( string s )
        {
            Name = s;
        }

        public string Name { get; private set; }//クラスのフルネーム

        public ClassName Concat( string s )
        {
            return new ClassName( Name + "." + s );
        }

    }
}
