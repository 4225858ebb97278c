using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using FastReport;
using FenneTec;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Shows a document's report: the preview form with the template, the document's tables and the print parameters
    /// </summary>
    public class ReportFastReport
    {
        /// <summary>
        /// The bill being printed, as handed to DownloadXml.exe
        /// </summary>
        public static PrintInfoBillItems PIBI = new PrintInfoBillItems();

        /// <summary>
        /// Report settings (ReprotConfig.xml beside the program: margins and serial numbers per template)
        /// </summary>
        public static XmlDocument XDOC_Report = new XmlDocument { XmlResolver = null };

        /// <summary>
        /// The template the user chose among those of the report's type (ReportTemplateFrm); else the type's first
        /// </summary>
        public static string TemplateName;

        public static void CustomPreview(string pRptID, DataSet ds, Hashtable aParam)
        {
            ShowReport(pRptID, ds, aParam, false);
        }

        public static void CustomPreview_SR(string pRptID, DataSet ds)
        {
            ShowReport(pRptID, ds, new Hashtable(), false);
        }

        public static void CustomDesign(string pRptID, DataSet ds, Hashtable aParam)
        {
            ShowReport(pRptID, ds, aParam, true);
        }

        public static void CustomDesign_SR(string pRptID, DataSet ds)
        {
            ShowReport(pRptID, ds, new Hashtable(), true);
        }

        /// <summary>
        /// Sets the report's parameters; aPrepare prepares the report again
        /// </summary>
        public static void SetParameter(Report aReport, Hashtable aParam, bool aPrepare)
        {
            foreach (DictionaryEntry item in aParam)
            {
                aReport.SetParameterValue(item.Key.ToString(), item.Value);
            }
            if (aPrepare)
            {
                aReport.Prepare();
            }
        }

        private static void ShowReport(string pRptID, DataSet ds, Hashtable aParam, bool aDesign)
        {
            string config = Application.StartupPath + "\\ReprotConfig.xml";
            if (File.Exists(config))
            {
                XDOC_Report.Load(config);
            }
            PIBI = new PrintInfoBillItems();
            PIBI.BI = new BillItem[] { new BillItem { InvoiceNo = PrintClass.FInvNo, CopyCount = PrintClass.FeCOCopyCount.ToString() } };

            CustomPreviewFrm frm = new CustomPreviewFrm();
            PrintClass.custPreview = frm;
            frm.ds = ds;
            frm.sRptID = pRptID;
            DataSet tmpDataSet = SQLiteDB.GetDataSet(string.Format("Select RptName From FastReportFormat Where RptID = '{0}'", pRptID.Replace("'", "''")));
            if (tmpDataSet.Tables[0].Rows.Count > 0)
            {
                string template = Path.Combine(SysVar.AppPath, "Data", TemplateName ?? tmpDataSet.Tables[0].Rows[0]["RptName"].ToString());
                if (File.Exists(template))
                {
                    frm.report.Load(template);
                }
            }
            frm.report.RegisterData(ds);
            SetParameter(frm.report, aParam, false);
            LogOperate.WriteLog("ReportFastReport:" + pRptID + (aDesign ? " design" : " preview"));
            if (aDesign)
            {
                frm.report.Design(true);
            }
            else
            {
                frm.ShowDialog();
            }
        }
    }
}
