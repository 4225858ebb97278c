/*
 * The same INI parser under another name; each constructor passes straight to INIParser.
 */
using Beldevo.Text;

namespace Beldevo.Utils
{
    public class INIFileAccessor : INIParser
    {
        public INIFileAccessor()
        { }
        public INIFileAccessor(string content)
            : base(content)
        { }
        public INIFileAccessor(System.IO.TextReader reader)
            : base(reader)
        { }
    }
}
