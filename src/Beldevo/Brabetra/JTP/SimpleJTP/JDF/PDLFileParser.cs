/*
 * Returns one PdlFile for each FileSpec under the in_Page run list, keeping document order and
 * duplicates. Evaluation is deferred until the sequence is enumerated.
 */
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    public class PDLFileParser
    {
        public static System.Collections.Generic.IEnumerable<IDocItem> Parse(OperItem oper)
        {
            var jdf = oper.Jdf;
            var xmlNodeList = jdf.SelectNodes(".//RunList[@ID='in_Page']//FileSpec");

            return (from XmlElement e in xmlNodeList
                                    select new PdlFile(e.GetAttribute("FileName"))).Cast<IDocItem>();
        }
    }
}
