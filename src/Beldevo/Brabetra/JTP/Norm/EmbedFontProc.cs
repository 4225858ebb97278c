/*
 * Embeds fonts into a PDF through the IEmbedFont held by the PDFProc, configured from INI values,
 * and forwards progress text from the embedder to NormPDF. EmbedFont writes to a .tmp path derived
 * from the output name. It returns 0 with the list of missing fonts, or -1 after deleting the
 * temporary file and reporting the failure and the job end.
 */
namespace Beldevo.Brabetra.JTP.Norm
{
    using Beldevo.Brabetra.JTP;
    using Beldevo.PDF;
    using Beldevo.Utils;
    using System;
    using System.IO;

    internal class EmbedFontProc : IReportRunningInfo
    {
        private INIFileAccessor m_INI;
        private NormPDF m_NormPDF;
        private PDFProc m_PDFProc;

        public EmbedFontProc(PDFProc proc, INIFileAccessor ini)
        {
            this.m_NormPDF = proc.m_NormPDF;
            this.m_PDFProc = proc;
            this.m_INI = ini;
        }

        /// <summary>
        /// The EBF, IACC and BFA values must parse as integers, otherwise int.Parse throws before
        /// embedding starts.
        /// </summary>
        public int EmbedFont(out string strDesPath, out string strLackFontList)
        {
            long num = 0;
            strLackFontList = string.Empty;
            this.IEmbed.SetEmbedT1BaseFont(int.Parse(this.m_INI["4", "EBF"]));
            this.IEmbed.SetIgnoreAbsentFont(int.Parse(this.m_INI["2", "IACC"]));
            this.IEmbed.SetFontSubstTbl(this.m_INI["3", "FS"]);
            this.IEmbed.SetDefaultSubFontName(this.m_INI["3", "DFS"]);
            this.IEmbed.SetUserDefinedFontPath(this.m_INI["2", "UFP"], int.Parse(this.m_INI["2", "BFA"]));
            this.IEmbed.SetIReportRunningInfo(this);
            string strDesFilePath = this.m_INI["0", "IFN"];
            // The output name with its extension replaced by .tmp, e.g. out.pdf becomes out.tmp.
            strDesPath = this.m_INI["0", "OFN"].Substring(0, this.m_INI["0", "OFN"].LastIndexOf('.'));
            strDesPath = strDesPath + ".tmp";
            try
            {
                num = this.IEmbed.OutputEmbedFontPDF(strDesFilePath, strDesPath);
            }
            catch
            {
                string strRunningInfo = strDesFilePath + Resource.EmbedFontFail;
                File.Delete(strDesPath);
                this.m_NormPDF.ReportRunningInfo(strRunningInfo, 2);
                this.m_NormPDF.ReportJobEnd(2, "");
                return -1;
            }
            if (num == 0)
            {
                this.IEmbed.GetLackFontList(ref strLackFontList);
                return 0;
            }
            string bstrRunningInfo = string.Empty;
            // The embedder's long return code is compared against uint values: uint.MaxValue
            // selects the PassWord_Err text, one less selects the AbsentFont_Err text, and any
            // other nonzero code selects the generic EmbedFontFail text.
            if (num == uint.MaxValue)
            {
                bstrRunningInfo = strDesFilePath + Resource.PassWord_Err;
            }
            else if (num == uint.MaxValue - 1)
            {
                bstrRunningInfo = strDesFilePath + Resource.AbsentFont_Err;
            }
            else
            {
                bstrRunningInfo = strDesFilePath + Resource.EmbedFontFail;
            }
            File.Delete(strDesPath);
            this.m_NormPDF.ReportRunningInfo(bstrRunningInfo, 2);
            this.m_NormPDF.ReportJobEnd(2, "");
            return -1;
        }

        public void ReportRunningInfo(string bstrRunningInfo, int lLevel)
        {
            this.m_NormPDF.ReportRunningInfo(bstrRunningInfo, lLevel);
        }

        private IEmbedFont IEmbed
        {
            get
            {
                return this.m_PDFProc.m_EmbedFont;
            }
        }
    }
}
