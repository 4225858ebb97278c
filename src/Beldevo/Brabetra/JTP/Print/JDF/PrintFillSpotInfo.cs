/*
 * Resolves spot colour data for printing. FetchSpotInfo loads Default.spt from SpotTableBasePath.
 * If the spot is a proof line and the JDF turns on FZ_CheckLine, it returns proof-line data.
 * Otherwise it tries the custom spot table and falls back to a black-sheet entry when that search
 * fails.
 */
using System;
using System.Xml;
using Beldevo.Color.IJP;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Print.JDF
{
    internal class PrintFillSpotInfo: FillSpotInfo
    {
        public PrintFillSpotInfo(XmlDocument doc)
            : base(doc)
        {

        }

        public string SpotTableFile
        {
            get
            {
                return SpotTableBasePath + "Default.spt";
            }
        }

        /// <summary>
        /// Declared with new, so this hides the base method rather than overriding it; a call
        /// through a FillSpotInfo reference runs the base version.
        /// </summary>
        new public void FetchSpotInfo(string spotName, out SpotItem spotinfo)
        {
            string filePath = SpotTableFile;
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);

            // The flag is only consulted for proof-line names, but it is read on every call before
            // the name is checked.
            bool isCheckLineOn = this.GetIsCheckLineOn(this._jdf);

            if (Beldevo.Brabetra.NameConst.IsProofLine(spotName))
            {
                if (isCheckLineOn == true)
                {
                    this.FetchProofLineSpot(spotName, out spotinfo);
                    return;
                }
            }

            // A proof-line name with the check line off falls through to this table search like
            // any other spot.
            bool isSuccess = this.SearchCustomSpotTable(doc, spotName, out spotinfo);
            if (isSuccess == true)
                return;
            
            this.SetAsBlackSheet(spotName, out spotinfo);
        }

        protected bool GetIsCheckLineOn(XmlDocument doc)
        {
            bool isCheckLineOn = false;
            XmlElement root = doc.DocumentElement;          

            XmlElement setterNode = (XmlElement)root.SelectSingleNode(".//ImageSetterParams");            
            // A missing FZ_CheckLine attribute gives an empty string, so the result stays false;
            // the comparison ignores case, so "TRUE" gives true.
            string isCheckLineOnStr = setterNode.GetAttribute("FZ_CheckLine").ToLower();
            if (string.Compare(isCheckLineOnStr,"true",true)==0)
            {
                isCheckLineOn = true;
            }
           
            return isCheckLineOn;
        }        
    }
}
