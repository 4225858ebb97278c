/*
 * Reads the four process-colour substitution attributes from the first Proof2_ColorSetting element
 * in the JDF and returns them keyed Cyan, Magenta, Yellow and Black.
 */
using System.Collections.Generic;
using System.Xml;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public static class ParseColorReplace
    {
        public static Dictionary<string, string> Parse(XmlDocument doc)
        {
            var node = (XmlElement)doc.DocumentElement.SelectSingleNode(".//Proof2_ColorSetting");

            // GetAttribute returns an empty string for an attribute that is absent.
            var colorRefl = new Dictionary<string, string> { 
            {"Cyan" , node.GetAttribute("FZ_SubsColorC")},
            {"Magenta" , node.GetAttribute("FZ_SubsColorM")},
            {"Yellow" , node.GetAttribute("FZ_SubsColorY")},
            {"Black" , node.GetAttribute("FZ_SubsColorK")},
            };

            return colorRefl;
        }

    }
}
