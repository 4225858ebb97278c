/*
 * Turns every FileSpec under the RunList with ID in_Pdl in an operation's JDF into an activated
 * color data file item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.Proof.ProofColor;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public class ColorDataFileParser
    {
        public static IEnumerable<IDocItem> Parse(OperItem oper)
        {
            XmlDocument jdf = oper.Jdf;
            var list = jdf.SelectNodes(".//RunList[@ID='in_Pdl']//FileSpec");
            IEnumerable<XmlElement> lst = list.Cast<XmlElement>();
            // The Select is deferred, so activation runs again on each enumeration; a FileSpec
            // without a FileName attribute yields an empty file name.
            return lst.Select(e => ProductItemAct.Activate(new ColorDataFile(e.GetAttribute("FileName"))));
        }

    }
}
