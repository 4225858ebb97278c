// Stand-in for the Office-to-PostScript converter (Office2PS.Interop COM, hosted in a COM host
// process), which prints an Office/WPS document to a PostScript file through Office and a printer
// driver. No Office here: it writes a one-page PostScript file naming the document and answers
// success (0).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Office2PS.Interop
{
    public interface IOffice2PSConvert
    {
        /// <summary>converts officeFile to the PostScript file psFile through the printer printerName; 0 on success</summary>
        int Convert2PS(string officeFile, string psFile, string printerName);
    }

    [ComVisible(true)]
    [Guid("5E0C4B1A-2F7D-4C1E-9B7A-0F2D6C3A8E51")]
    public class Office2PSConvertClass : IOffice2PSConvert
    {
        public int Convert2PS(string officeFile, string psFile, string printerName)
        {
            if (!File.Exists(officeFile))
            {
                return -1;
            }
            File.WriteAllText(psFile, "%!PS-Adobe-3.0\n%%Title: " + Path.GetFileName(officeFile)
                + "\n%%Pages: 1\n%%EndComments\n%%Page: 1 1\nshowpage\n%%EOF\n");
            return 0;
        }
    }
}
