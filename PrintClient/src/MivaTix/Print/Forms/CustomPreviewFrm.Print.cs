using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// The preview's print of the other document types and the toolbar handlers its designer wires
    /// </summary>
    public partial class CustomPreviewFrm
    {
        /// <summary>
        /// Prints an eCO document through the eCO print program, any other on the CO printer
        /// </summary>
        private void DoPrint()
        {
            if (PrintClass.FIsEco)
            {
                eCOPrint();
                return;
            }
            STT = new System.Timers.Timer(1500);
            STT.Elapsed += (m_sender, m_e) => STT_Elapsed2();
            STT.AutoReset = false;
            STT.Start();
        }

        private void CustomPreviewFrm_Shown(object sender, EventArgs e)
        {
            string engineFile = Application.StartupPath + "\\PrintEngine.xml";
            if (File.Exists(engineFile))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(engineFile);
                XmlNode node = xdoc.SelectSingleNode("//PrintEngine");
                if (node != null && node.InnerText.Length > 0)
                {
                    this.PrintEngine = node.InnerText;
                }
            }
            this.TSTB_PageNo.Text = this.previewCtl.PageNo.ToString();
            this.TSLB_PageNums.Text = "/ " + this.report.Preview.PageCount;
        }

        /// <summary>
        /// 打印当前页: the current page alone, through the same print as the whole document
        /// </summary>
        private void TSB_PrintF_Click(object sender, EventArgs e)
        {
            this.report.PrintSettings.PageNumbers = this.previewCtl.PageNo.ToString();
            tbPrint_Click(sender, e);
        }

        /// <summary>
        /// 套打: switches printing on pre-printed forms
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            this.tbTaoda.Checked = !this.tbTaoda.Checked;
            this.DoTaoda();
        }

        /// <summary>
        /// 强制一页: forces the goods onto one page
        /// </summary>
        private void tbForceAPage_Click(object sender, EventArgs e)
        {
            Hashtable ht = new Hashtable();
            ht.Add("AForceAPage", true);
            ReportFastReport.SetParameter(this.report, ht, false);
            this.report.Show();
        }

        /// <summary>
        /// 还原: the print settings of the document again
        /// </summary>
        private void toolStripButton2_Click_1(object sender, EventArgs e)
        {
            Hashtable ht = new Hashtable();
            PrintClass.SetCoPrintModel(ref ht, ds);
            ht.Add("AForceAPage", false);
            ReportFastReport.SetParameter(this.report, ht, false);
            this.report.Show();
        }
    }
}
