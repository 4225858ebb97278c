/*
 * Returns the FZ_CheckLine flag read from the first Proof2_ColorSetting element found anywhere
 * under the document root, through the JDFBool helper.
 */
using System.Xml;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    static public class ParseProofLine
    {
        static public bool CheckLineExist(XmlDocument doc)
        {
            XmlElement _root = doc.DocumentElement;
            XmlElement colorSetXml;
            bool CheckLine = false;

            //取出CheckLine
            colorSetXml = _root.SelectSingleNode(".//Proof2_ColorSetting") as XmlElement;
            CheckLine = colorSetXml.JDFBool("FZ_CheckLine");

            return CheckLine;
        }
    }
}
