/*
 * Builds a text ticket of nested PostScript-style "<< >>" dictionaries from an XML job description
 * and a server name read from the registry. BuildTicketFromXML creates a builder and calls
 * Initialize, which allocates the StringBuilder. It then calls the public BuildTicket, which runs
 * GetServerName, then ParsePDFInkJDF, then the private BuildTicket. That order matters: the
 * private writer reads _strDefaultIccPath and _inputParams, which those two calls fill in. The
 * finished ticket is returned as a string, and it is also written to a text file when a registry
 * flag asks for it.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using Beldevo.Brabetra.JTP;
using System.Globalization;
using Beldevo.PDFColor;
using System.Xml;
using System.IO;


namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    public class PDFInkTicketBuilder
    {
        /// <summary>
        /// Path relative to the server share; GetServerName prefixes it with "\\server\" to build
        /// the output profile path.
        /// </summary>
        const string _strDefaultDesICC = @"Elecroc\Resources\Profile\icc\inksave\DefaultCMYK_InkSave.icc";
        StringBuilder strTicket;

        /// <summary>
        /// Stays null until GetServerName runs, and then holds the output profile path with every
        /// backslash already doubled.
        /// </summary>
        string _strDefaultIccPath = null;


        /// <summary>
        /// Set only by ParsePDFInkJDF; the private dictionary builders dereference it, so they must
        /// run after parsing.
        /// </summary>
        CSInputParams _inputParams = null;

        public static string BuildTicketFromXML(XmlDocument doc)
        {

            PDFInkTicketBuilder TicketBuilder = new PDFInkTicketBuilder();
            TicketBuilder.Initialize();
            TicketBuilder.BuildTicket(doc);

            using (RegistryKey subKey2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding spaces
                // allowed); any other registry text throws FormatException, and a missing value
                // falls back to "false".
                bool bGenInkTicket = bool.Parse((string)subKey2.GetValue("GenInkTicket", "false"));
                if (bGenInkTicket)
                {
                    // The file dump is a side copy; the ticket returned below is the same whether
                    // or not it is saved.
                    SaveTicket(TicketBuilder.strTicket.ToString());
                }
            }

            

            return TicketBuilder.strTicket.ToString();

        }

        static void SaveTicket(string strTicket)
        {
            // Every failure here is swallowed, so a failed dump never stops the ticket from being
            // returned.
            try
            {
                // The name is fixed and the writer opens with append set to false, so each saved
                // ticket overwrites the previous one.
                string strFile = string.Format(@"C:\Ticket\ticket.txt");
                if (!Directory.Exists(@"C:\Ticket"))
                {
                    Directory.CreateDirectory(@"C:\Ticket");
                }
                using (StreamWriter writer = new StreamWriter(strFile, false, Encoding.Default))
                {
                    writer.Write(strTicket);
                }
            }
            catch
            {
            }
        }

        public void BuildTicket(XmlDocument doc)
        {
            // GetServerName must run before the private BuildTicket, which writes
            // _strDefaultIccPath into /OutputProfile; ParsePDFInkJDF must run before it too, for
            // _inputParams.
            GetServerName();
            ParsePDFInkJDF(doc);
            BuildTicket();
        }

   

        private void BuildTicket()
        {

            strTicket.AppendLine("<<");
            strTicket.AppendLine("/ProcessColorModel 2");
            BuildColorDict();
            BuildInkSaveDict();
            strTicket.AppendLine(">>");
        }

        private void BuildColorDict()
        {
            strTicket.AppendLine("/Color <<");
            strTicket.AppendLine("/CMMModuleType 16");
            BuildInputProfileArray();
            BuildInputProfileTypeArray();
            // AppendFormat lines end in "\n", while AppendLine uses Environment.NewLine, so on
            // Windows the ticket mixes "\r\n" and "\n" line ends.
            strTicket.AppendFormat("/OutputProfile ({0})\n", _strDefaultIccPath);
            strTicket.AppendLine("/MainRI 0");
            // A value of 0 maps to 2 and any other value to 1; for example Overprint="0" writes
            // "/WhenEncounterOverprint 2" and Overprint="3" writes 1. The same rule applies to
            // transparency on the next line.
            strTicket.AppendFormat("/WhenEncounterOverprint {0}\n", _inputParams.EncounterOverprint == 0 ? 2 : 1);
            strTicket.AppendFormat("/WhenEncounterTransparency {0}\n", _inputParams.EncounterTransparency == 0 ? 2 : 1);
            strTicket.AppendLine(">>");
        }

        public void GetServerName()
        {


            using (RegistryKey subKey2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                if (subKey2 == null)
                {
                    // Thrown when the registry key is absent, before any ticket content depends on
                    // the server name.
                    throw new Exception("Unexpected !");
                }
                string strServer;
                try
                {
                    // An absent "Server" value yields the default "" rather than null, which gives
                    // a path such as "\\\Elecroc\...".
                    strServer = (string)subKey2.GetValue("Server", "");
                    if (strServer == null)
                    {
                        throw new Exception("Unexpected !");
                    }
                }
                finally
                {
                    subKey2.Close();
                }
                // Example: with server "srv" the path becomes
                // \\srv\Elecroc\...\DefaultCMYK_InkSave.icc. Replace then doubles every backslash,
                // giving \\\\srv\\Elecroc..., because inside a parenthesised PostScript string a
                // backslash is an escape character.
                _strDefaultIccPath = string.Format(@"\\{0}\{1}", strServer, _strDefaultDesICC).Replace(@"\", @"\\");
            }
        }

        private void BuildInkSaveDict()
        {
            strTicket.AppendLine("/InkSave <<");
            strTicket.AppendLine("/RgbBlackControl false");
            // The flag is written inverted: ApplyToSpot true emits "false", and false emits
            // "true".
            strTicket.AppendFormat("/ApplyToSpot {0}\n", _inputParams.InkSaveParams.ApplyToSpot ? "false" : "true"); // this selector is really confusing ...
            // These three values come from ParsePDFInkJDF, which defaults them to 0, -1 and -1
            // when their enabling flags are off.
            strTicket.AppendFormat("/NotISWhenImWHLessThan {0}\n", _inputParams.InkSaveParams.WHMixValue);
            strTicket.AppendFormat("/NotISWhenWHRLargeThan {0}\n", _inputParams.InkSaveParams.WHMaxRate);
            strTicket.AppendFormat("/NotISWhenHWRLargeThan {0}\n", _inputParams.InkSaveParams.HWMaxRate);
            strTicket.AppendFormat("/NotISWhenShading {0}\n", _inputParams.InkSaveParams.NotISWhenShading ? "true" : "false");
            strTicket.AppendFormat("/NotISWhenSpecifies {0}\n", BuildColorArray());
            strTicket.AppendFormat("/SpecifiesTolerance {0}\n", _inputParams.InkSaveParams.Tolerance);
            strTicket.AppendLine(">>");

        }

        private string BuildColorArray()
        {
            string strArray;

            strArray = "[";
            // SpecificSpot holds "|"-separated groups of four comma-separated numbers. Example:
            // "0,100,50.7,0|1,2" becomes "[0 100 50 0 ]", because the second group has only two
            // parts and BuildColor returns an empty string for it. An empty SpecificSpot splits
            // into one empty item, so the result is "[]".
            string[] strColors = _inputParams.InkSaveParams.SpecificSpot.Split('|');
            for (int i = 0; i < strColors.Length; i++)
            {
                strArray += BuildColor(strColors[i]);
            }
            strArray += "]";
            return strArray;

        }

        private string BuildColor(string strColor)
        {
            string strRet = "";
            string[] strCMYK = strColor.Split(',');
            if (strCMYK.Length != 4)
            {
                return string.Empty;
            }

            float fResult;
            foreach (String str in strCMYK)
            {
                // A value that fails to parse leaves fResult at 0, so "abc" is written as 0. The
                // (int) cast then truncates toward zero, so 50.7 becomes 50.
                float.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out fResult);
                // Each number is followed by a space, so a group ends with a trailing space before
                // the next group or the closing "]".
                strRet += (int)fResult + " ";
            }

            return strRet;
        }

        private void BuildInputProfileTypeArray()
        {
            // The six booleans line up by position with the six /InputProfiles entries: the two
            // empty slots, the two RGB slots, and the two CMYK slots.
            strTicket.AppendLine("/ProfileType [ false false true true true true ]");
        }

        private void BuildInputProfileArray()
        {
            string strServer;
            using (RegistryKey subKey2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                strServer = ((string)subKey2.GetValue("Server", "")).ToLower();
            }

            string RGBPath = string.Format(@"\\{0}\{1}", strServer, _inputParams.RGBIcc);
            string CMYKPath = string.Format(@"\\{0}\{1}", strServer, _inputParams.CMYKIcc);

            // Six slots are written in a fixed order. The last CMYK entry passes appendline false,
            // so the closing "]" from AppendLine lands on that same line.
            strTicket.AppendLine("/InputProfiles [");
            BuildColorModelInputProfile("", true);
            BuildColorModelInputProfile("", true);
            BuildColorModelInputProfile(RGBPath, true);
            BuildColorModelInputProfile(RGBPath, true);
            BuildColorModelInputProfile(CMYKPath, true);
            BuildColorModelInputProfile(CMYKPath, false);
            strTicket.AppendLine("]");
        }

        private void BuildColorModelInputProfile(string strICC, bool appendline)
        {
            // A null or empty path writes "()" followed by a line break, whatever appendline says.
            if (strICC == null || strICC.Length == 0)
            {
                strTicket.AppendLine("()");
                return;
            }
            // The paths begin with "\\", so after doubling they start with "\\\\", the same
            // escaping used for the output profile.
            strTicket.AppendFormat("({0})", strICC.Replace(@"\", @"\\"));
            if(appendline) strTicket.AppendLine("");
        }



        public void Initialize()
        {
            // The builder starts empty with room for 2048 characters and grows as needed; calling
            // this again drops any earlier ticket text.
            strTicket = new StringBuilder("", 2048);
        }

        private void ParsePDFInkJDF(XmlDocument doc)
        {
            _inputParams = new CSInputParams();
            // ".//" finds the first InkSaveParams under a PDFInkParams element at any depth below
            // the root element.
            XmlElement inkSave = ((XmlElement)doc.DocumentElement.SelectSingleNode(".//PDFInkParams/InkSaveParams"));
            // GetAttribute returns an empty string when the attribute is missing, so a missing
            // plan name and an empty plan name both raise ArgumentException below.
            string strPlanName = inkSave.GetAttribute("fz_inkSavePlanName");
            if(strPlanName.Length <= 0)
            {
                throw new ArgumentException();
            }
            // The plan name selects a subfolder; the server prefix is added later in
            // BuildInputProfileArray.
            _inputParams.CMYKIcc = string.Format(@"Elecroc\Resources\Profile\icc\inksave\{0}\cmykcmykdevicelink", strPlanName);
            _inputParams.RGBIcc = string.Format(@"Elecroc\Resources\Profile\icc\inksave\{0}\rgbcmykdevicelink", strPlanName);
            _inputParams.EncounterOverprint = inkSave.JDFInt("Overprint");
            _inputParams.EncounterTransparency = inkSave.JDFInt("Transparent");

            _inputParams.InkSaveParams = new PCInkSaveParams();
            _inputParams.InkSaveParams.WHMixValue = 0;
            if (inkSave.JDFBool("ImageSize"))
            {
                _inputParams.InkSaveParams.WHMixValue = inkSave.JDFFloat("ImageSizeLess");
            }
            // A rate of -1 is written when the ImageWH flag is off; the ImageHW rate below uses
            // the same default.
            _inputParams.InkSaveParams.WHMaxRate = -1;
            if (inkSave.JDFBool("ImageWH"))
            {
                _inputParams.InkSaveParams.WHMaxRate = inkSave.JDFFloat("ImageWHMore");
            }
            _inputParams.InkSaveParams.HWMaxRate = -1;
            if (inkSave.JDFBool("ImageHW"))
            {
                _inputParams.InkSaveParams.HWMaxRate = inkSave.JDFFloat("ImageHWMore");
            }
            _inputParams.InkSaveParams.NotISWhenShading = inkSave.JDFBool("StepByStep");
            _inputParams.InkSaveParams.ApplyToSpot = inkSave.JDFBool("ApplyToSpot");
            _inputParams.InkSaveParams.SpecificSpot = string.Empty;
            // The spot color table is read only when SaveValue is set; otherwise it stays empty
            // and the ticket gets "/NotISWhenSpecifies []".
            if (inkSave.JDFBool("SaveValue"))
            {
                _inputParams.InkSaveParams.SpecificSpot = inkSave.GetAttribute("ColorTableDate");
            }
            _inputParams.InkSaveParams.Tolerance = inkSave.JDFInt("Tolerance");
        }
    }
}
