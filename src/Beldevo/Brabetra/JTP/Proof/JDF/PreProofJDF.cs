/*
 * Static helpers that turn a proof JDF document into RIP settings. GetRipDict fixes several
 * options and adds overprint and scale. FillScreenDict turns off user screen types. DeviceDict
 * builds on the screen ticket's device dictionary, setting 8-bit depth and the spot output control
 * that the pre-separation OutputColor filters read. CheckLineExist reads a single color-setting
 * flag.
 */
using System.Collections;
using System.Xml;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    public static class PreProofJDF
    {
        public static IDictionary GetRipDict(XmlDocument doc)
        {
            Hashtable dict = new Hashtable();
            XmlElement rootElement = doc.DocumentElement;
            dict["EnableSubstituteAbsentFont"] = false;

            XmlElement element = rootElement.SelectSingleNode(".//SeparationControlParams") as XmlElement;
            string strUserDefined = element.GetAttribute("FZ_UserDefinedOverprintParams");
            // Overprint codes: "Enable" is 2, "DisableBlack" is 1, and anything else is 0.
            int nOverprint = Overprint(doc);
            // With user-defined overprint, the code goes through as OverPrintType with the
            // override on. Otherwise only OverPrintBlack is set: false for code 0 and true for
            // code 1. Code 2 leaves the key absent.
            if (string.Compare(strUserDefined, "true", true) == 0)
            {
                dict["OverrideJobDefinedOverPrint"] = true;
                dict["OverPrintType"] = nOverprint;
            }
            else
            {
                dict["OverrideJobDefinedOverPrint"] = false;
                if (nOverprint == 0)
                    dict["OverPrintBlack"] = false;
                else if (nOverprint == 1)
                    dict["OverPrintBlack"] = true;
            }
            dict["EnableIdiom"] = false;
            dict["Rotation"] = 0;

            element = rootElement.SelectSingleNode(".//RenderingParams") as XmlElement;
            // The ticket's scale is a percentage, so FZ_ScaleX 150 becomes a factor of 1.5. A
            // RenderingParams element must exist.
            dict[RipDictKey.Scale] = new float[] { element.JDFFloat("FZ_ScaleX") / 100f, element.JDFFloat("FZ_ScaleY") / 100f };
            dict["PageAssemblyMode"] = 2;
            dict["ThinCharFill"] = true;
            return dict;
        }

        /// <summary>
        /// Attribute matching is case-insensitive; an absent attribute reads as empty and gives 0.
        /// </summary>
        public static int Overprint(XmlDocument doc)
        {
            XmlElement element = doc.DocumentElement.SelectSingleNode(".//SeparationControlParams") as XmlElement;
            string strOverprint = element.GetAttribute("FZ_OverprintParams");
            int nOverprint;
            if (string.Compare(strOverprint, "Enable", true) == 0)
                nOverprint = 2;
            else if (string.Compare(strOverprint, "DisableBlack", true) == 0)
                nOverprint = 1;
            else
                nOverprint = 0;
            return nOverprint;
        }

        /// <summary>
        /// Delegates unchanged to the screen ticket parser.
        /// </summary>
        public static void FillBeldevoDict(XmlDocument doc, IDictionary dict)
        {
            Screen.JDF.TicketJDF.FillBeldevoDict(doc, dict);
        }

        public static void FillScreenDict(XmlDocument doc, IDictionary dict)
        {
            dict[RipDictKey.ScreenDict] = new Hashtable() { { "EnableUserScreenType", 0 } };
        }

        public static IDictionary DeviceDict(XmlDocument doc)
        {
            XmlElement rootElement = doc.DocumentElement;
            bool bSpotColor;
            IDictionary dict = Screen.JDF.TicketJDF.DeviceDict(doc);
            DeviceDict device = new DeviceDict(dict);
            device[RipDictKey.BitDepth] = 8;
            // Gray output never outputs spot colors, whatever the ticket says.
            if (device.ColorMode() == RipColorMode.Gray)
            {
                bSpotColor = false;
            }
            else
            {
                XmlElement colorantNode = rootElement.SelectSingleNode(".//ColorantControl") as XmlElement;
                // bool.TryParse accepts "true" or "false" in any case; any other text leaves
                // bSpotColor false.
                bool.TryParse(colorantNode.GetAttribute("FZ_SpotColor"), out bSpotColor);
            }
            IDictionary spotOutput = device.SpotOutputControl();
            // A value of 1 makes the pre-separation OutputColor filters keep non-CMYK separations;
            // 2 is stored when spot color is off.
            spotOutput["(OtherSpotsInJob)"] = bSpotColor ? 1 : 2;
            return dict;
        }

        public static bool CheckLineExist(XmlDocument doc)
        {
            XmlElement rootElement = doc.DocumentElement;
            XmlElement colorNode = rootElement.SelectSingleNode(".//Proof2_ColorSetting") as XmlElement;
            bool bCheckLine = colorNode.JDFBool("FZ_CheckLine");
            return bCheckLine;
        }
    }
}
