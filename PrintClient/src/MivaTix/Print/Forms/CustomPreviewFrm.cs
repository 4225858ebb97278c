/*
 * Shows a report in an embedded FastReport preview control and sends printing down one of several
 * paths, chosen from static settings on PrintClass. On load, PrintType, DataType, AVer, FIsEco and
 * FZCoasCoType decide which toolbar items are visible or enabled. The report is then bound to the
 * preview control, prepared and shown. Depending on the case, printing launches an external
 * DownloadXml.exe located through a registry class key, prints a PDF file with the TallComponents
 * library, or checks a remote AntiPdf service and then prints from a one-shot timer that reports
 * the page count back. SetPrinter and the timer handler share the printer configuration in PS.xml
 * through the XDOC and XN_* fields, and window message 1025 lets another window read the signature
 * flag.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FenneTec;
using MivaTix.Monitor.InstallComponent;
using MivaTix.Monitor.GetPCInformation;
using System.Timers;
using Microsoft.Win32;
using MsgBoxError;
using MivaTix.Print.Forms.Forms;
using Newtonsoft.Json;

namespace MivaTix.Print.Forms
{
    public partial class CustomPreviewFrm : BaseFrm
    {
        /// <summary>
        /// The constructor only records where the localization file should be; CustPreview_Load
        /// loads it later, and only if the file is present.
        /// </summary>
        public CustomPreviewFrm()
        {
            // The path is built under the startup folder. If no file is there, FastReport keeps
            // its built-in UI language and nothing is reported.
            FRLocalizationFile = Application.StartupPath + "\\Localization\\Chinese (Simplified).frl";
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the toolbar for the current print context, loads the localization and builds the
        /// report into the preview. Any failure while building the report is shown as one generic
        /// message and logged, and the form stays open with whatever the preview holds.
        /// </summary>
        private void CustPreview_Load(object sender, EventArgs e)
        {

            // The designer icon is replaced only when this icon file exists. The same file's
            // presence also picks the alternate registry key and URL prefix in eCOPrint.
            string strIconPath = Application.StartupPath + "\\Pics\\xForm.ico";
            if (File.Exists(strIconPath))
            {
                this.Icon = new Icon(strIconPath);
            }
            // Mirrors the shared IsTaoda flag into the menu item, so the first DoTaoda writes back
            // the state the user sees.
            this.tbTaoda.Checked = PrintClass.IsTaoda;

            // The first pass enables or disables buttons by PrintType. The SR/FX block and the
            // FZCoasCoType switch below run afterwards and can override it, so their order decides
            // the final toolbar state.
            switch (PrintClass.PrintType)
            {
                case "zcoas_print":
                    // For zcoas_print the print button starts from IsPrintEco. The SR override
                    // just below can turn it on anyway.
                    this.tbPrint.Enabled = PrintClass.IsPrintEco;

                    this.TSB_PageEdit.Visible = !PrintClass.FIsEco;
                    // SR data with AVer "4", "11" or "02" always enables printing, whatever
                    // IsPrintEco says.
                    if ((PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "4")
                    || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "11")
                    || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "02"))
                    {
                        this.tbPrint.Enabled = true;
                    }

                    // The next-one button is enabled only for non-eco FX data with a real next id.
                    // pNextID "123" enables it, "FALSE" in any case hides it, and "0", "" or null
                    // only disable it. The null test comes before ToLower, so a null id never
                    // reaches ToLower.
                    if (!PrintClass.FIsEco
                        && PrintClass.DataType.ToUpper() == "FX"
                        && PrintClass.pNextID != "0"
                        && PrintClass.pNextID != ""
                        && PrintClass.pNextID != null
                        && PrintClass.pNextID.ToLower() != "false")
                        this.tb_NextOne.Enabled = true;
                    else if (PrintClass.pNextID != null && PrintClass.pNextID.ToLower() == "false")
                        this.tb_NextOne.Visible = false;
                    else
                        this.tb_NextOne.Enabled = false;

                    break;
                // For zformprint the save drop-down is relabelled as export, and the current-page
                // and 套打 buttons are hidden.
                case "zcoas_zformprint":
                    this.TSB_Save.Text = "导出";
                    // IsPrintEco ? IsPrintEco : PrintEnabled gives the same result as IsPrintEco
                    // || PrintEnabled. For example, false/true enables the button and false/false
                    // disables it.
                    this.tbPrint.Enabled = PrintClass.IsPrintEco ? PrintClass.IsPrintEco : PrintClass.PrintEnabled;
                    this.TSB_PrintF.Visible = false;
                    this.toolStripButton3.Visible = false;
                    break;
                // An empty PrintType uses the same export label and print rule as zformprint. It
                // keeps the current-page and 套打 buttons, and applies the SR version override.
                case "":
                    this.TSB_Save.Text = "导出";
                    this.tbPrint.Enabled = PrintClass.IsPrintEco ? PrintClass.IsPrintEco : PrintClass.PrintEnabled;

                    if ((PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "4")
                     || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "11")
                    || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "02"))
                    {

                        tbPrint.Enabled = true;

                    }
                    break;
                // Any other PrintType hides the current-page and 套打 buttons. Unlike zcoas_print,
                // it allows the next-one button for SR data as well as FX.
                default:
                    this.TSB_Save.Text = "导出";
                    this.tbPrint.Enabled = PrintClass.IsPrintEco ? PrintClass.IsPrintEco : PrintClass.PrintEnabled;
                    this.TSB_PrintF.Visible = false;
                    this.toolStripButton3.Visible = false;
                    if (!PrintClass.FIsEco
                        && (PrintClass.DataType.ToUpper() == "FX" || PrintClass.DataType.ToUpper() == "SR")
                        && (PrintClass.pNextID != "0" && PrintClass.pNextID != "" && PrintClass.pNextID != null)
                        && PrintClass.pNextID.ToLower() != "false")
                        this.tb_NextOne.Enabled = true;
                    else if (PrintClass.pNextID != null && PrintClass.pNextID.ToLower() == "false")
                        this.tb_NextOne.Visible = false;
                    else
                        this.tb_NextOne.Enabled = false;

                    if ((PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "4")
                     || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "11")
                    || (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "02"))
                    {

                        tbPrint.Enabled = true;

                    }
                    break;
            }
            // FX data with AVer "02" gets a fixed copy count and no printing-options button. The
            // visibility rule further down leaves that button hidden for this combination.
            if (PrintClass.DataType.ToUpper() == "FX" && PrintClass.AVer == "02")
            {
                CB_COPYCount.Enabled = false;
                tbPrintingOptions.Visible = false;
            }
            // Non-eco SR or FX data gets a second visibility pass that can undo the PrintType
            // switch. For example, the default case hides TSB_PrintF, but FX data makes it visible
            // again here.
            if ((PrintClass.DataType.ToUpper() == "SR" || PrintClass.DataType.ToUpper() == "FX") && (!PrintClass.FIsEco))
            {
                if (PrintClass.DataType.ToUpper() == "SR" && PrintClass.AVer == "02")
                {
                    // SR with AVer "02" strips the toolbar down to print, printer selection, page
                    // navigation and close. Printing for this combination goes through DoPrintPDF.
                    this.TSB_PrintF.Visible = false;
                    this.TSB_PageEdit.Visible = false;
                    this.toolStripButton3.Visible = false;
                    this.tbForceAPage.Visible = false;
                    this.toolStripButton2.Visible = false;
                    this.tbPrintingOptions.Visible = false;
                    this.TSB_Save.Visible = false;
                    this.TSB_PageSetup.Visible = false;
                    this.TSB_Find.Visible = false;                                 
                }
                else
                {
                    this.TSB_PrintF.Visible = true;
                    this.TSB_PageEdit.Visible = true;
                    this.toolStripButton3.Visible = true;
                    this.tbForceAPage.Visible = true;
                    this.toolStripButton2.Visible = true;
                    this.tbPrint.Visible = true;
                }
                   
            }
                
            // The 套打 drop-down is always hidden at this point; 套打 is reached through
            // toolStripButton3 instead.
            this.tbTaodaBtn.Visible = false;
            // Runs only when DataType is not "SR" and AVer is not "02". This test uses no ToUpper,
            // so a lowercase "sr" counts as not SR here. For FX with AVer "02" it is skipped, so
            // the option hidden above stays hidden.
            if (PrintClass.DataType.ToUpper() != "SR" && PrintClass.AVer != "02")
                this.tbPrintingOptions.Visible = !PrintClass.FIsEco;
            // The match is case-sensitive, so only the exact "eCo" hides the two print variants.
            // IV, PK and SD force printing on; after a timer-driven print these same types get
            // UpdatePrintStatue.
            switch (PrintClass.FZCoasCoType)
            {
                case "eCo":
                    this.TSB_PrintF.Visible = false;
                    this.toolStripButton3.Visible = false;
                    break;
                case "IV":
                case "PK":
                case "SD":
                    this.tbPrint.Enabled = true;
                    break;
            }
            //设置FastReport语言环境
            try
            {
                // A broken localization file shows a non-modal message, and loading continues with
                // the default language.
                if (File.Exists(this.FRLocalizationFile))
                {
                    FastReport.Utils.Res.LoadLocale(this.FRLocalizationFile);
                }
            }
            catch (Exception ex)
            {
                MsgBoxError.frmMsg frm = new frmMsg();
                frm.Msg = "语言环境设置失败" + ex.Message + "\r\n" + ex.StackTrace;
                frm.Show();
            }
            try
            {


                // The preview must be assigned before Show and ShowPrepared, so the output goes
                // into the embedded control instead of FastReport's own window.
                this.report.Preview = this.previewCtl;

                this.report.Show();
                // zp is created here and used by both timer handlers for the IV/PK/SD status
                // update. If Show throws first, zp is never assigned.
                zp = new Services.ZForm2ServiceReference.ZForm2Service();
                if (!string.IsNullOrEmpty(PrintClass.PrintSrv))
                {
                    // Stray CR and LF characters in the configured address are removed before it
                    // is used as the service URL.
                    zp.Url = PrintClass.PrintSrv.Replace("\r", "").Replace("\n", "");
                    // The proxy is applied only when an address was configured. Otherwise zp keeps
                    // the URL built into the client class.
                    if (ProxyService.ProxyEnable)
                    {
                        zp.Proxy = ProxyService.CurrentProxy;
                    }
                }
                else
                {

                }

                // Prepare and ShowPrepared rebuild the pages and display them in the bound preview
                // control, replacing what Show produced.
                this.report.Prepare();
                this.report.ShowPrepared();
            }
            catch (Exception ex)
            {
                // Every kind of failure here gets the same user message; only the log keeps the
                // exception text.
                MessageBox.Show("没有添加商品或功能组件不是最新，请下载最新功能组件重新安装！");
                LogOperate.WriteLog("CustPreview_Load方法出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true whenever the current user's Internet Settings key exists, without reading
        /// any value under it.
        /// </summary>
        public static bool CheckProxyEnable()
        {
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\");
            if (rk != null)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 重写WndProc事件
        /// </summary>
        /// <param name="msg"></param>
        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            // Message 1024 is consumed without calling base. Message 1025 carries the sender's
            // window handle in LParam; the form keeps that handle and replies with message 1025,
            // with wParam 1 when Bool_PrintSignature is true and 0 when it is false.
            try
            {
                switch (msg.Msg)
                {
                    case 1024:
                        break;
                    case 1025:
                        this.ECOHwand = msg.LParam;
                        SendMessage(ECOHwand, 1025, new System.IntPtr(System.Convert.ToInt32(this.Bool_PrintSignature)), System.IntPtr.Zero);
                        break;
                    default:
                        base.WndProc(ref msg);
                        break;
                }
            }
            catch
            {
                // If anything in the custom handling throws, the message still reaches the base
                // handler, so normal window processing continues.
                base.WndProc(ref msg);
            }
        }



        private void report_FinishReport(object sender, EventArgs e)
        {
        }

        private void report_FinishReportToPrint(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens FastReport's page editor and then its watermark editor, one after the other, on
        /// the current preview.
        /// </summary>
        private void tbSave_Click(object sender, EventArgs e)
        {
            this.previewCtl.EditPage();
            this.previewCtl.EditWatermark();
        }

        /// <summary>
        /// Fires for every toolbar click in addition to the item's own Click handler. Matching is
        /// by the item's Name, which must equal the designer Name. tbPrintingOptions_Click is
        /// empty, so the options dialog is opened from here.
        /// </summary>
        private void toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string name = e.ClickedItem.Name;
            switch (name)
            {
                case "tbPrintingOptions":
                    this.DoPrintingOptions();
                    break;
                case "tbClose":
                    this.Close();
                    break;
                case "tbDesign":
                    this.DoDesign();
                    break;
            }
        }

        /// <summary>
        /// Opens the FastReport designer on the live report; passing true makes it modal.
        /// </summary>
        private void DoDesign()
        {
            this.report.Design(true);
        }

        /// <summary>
        /// Opens the options dialog in CO mode when the document type counts as a CO type. FX data
        /// starts with three options ticked. On OK, SetCoPrintModel fills a parameter table from
        /// ds, the table is pushed into the report and the report is shown again. The dialog is
        /// disposed whether or not OK was pressed.
        /// </summary>
        private void DoPrintingOptions()
        {
          

            bool isCO = IsCoType(PrintClass.FZCoasCoType);

            this.printingOptionsFrm = new PrintingOptionsFrm(isCO);

            switch (PrintClass.DataType.ToUpper())
            {
                case "FX":
                    this.printingOptionsFrm.chkCoMarkMode.Checked = true;
                    this.printingOptionsFrm.chkPrintCoNo.Checked = true;
                    this.printingOptionsFrm.chkCompanyDeclare.Checked = true;
                    break;
                case "CO":
                    break;
            }
            if (this.printingOptionsFrm.ShowDialog() == DialogResult.OK)
            {
                Hashtable ht = new Hashtable();
                // SetCoPrintModel fills the table through the ref argument. It reads the public ds
                // field, so the caller must have set ds before the options are used.
                PrintClass.SetCoPrintModel(ref ht, ds);
                ReportFastReport.SetParameter(report, ht, false);

                // The FinishReport handler is attached before Show so that it sees the run that
                // Show starts.
                this.report.FinishReport += new System.EventHandler(this.report_FinishReport);
                this.report.Show();
            }
            this.printingOptionsFrm.Dispose();
        }


        /// <summary>
        /// Compares case-insensitively. "co", "ECO" and anything starting with FX are CO types; for
        /// example "fx01" becomes "FX01", whose first two characters are "FX", so it returns true,
        /// while "IV" returns false.
        /// </summary>
        private bool IsCoType(string aFZCoasCoType)
        {
            if (aFZCoasCoType.ToUpper() == "CO" || aFZCoasCoType.ToUpper() == "ECO" || aFZCoasCoType.ToUpper().Substring(0, 2) == "FX")
                return true;
            else
                return false;
        }

        private void axAcroPDF_OnMessage(object sender, EventArgs e)
        {
        }

        private void axAcroPDF_OnError(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Prints a fixed PDF from Data\BMP\DM.pdf. SetPrinter("1") supplies the printer name
        /// without changing the system default, and the user picks the number of copies. Cancelling
        /// either step returns before the file is opened.
        /// </summary>
        private void DoPrintPDF()
        {
            if (!this.SetPrinter("1")) return;

            PrintDMcount frm = new PrintDMcount();
            frm.ShowDialog();
            // count is read before the dialog result is checked, but it is used only when the user
            // pressed OK.
            int count = frm.count;
            if (frm.DialogResult != DialogResult.OK)
                return;
            string tifParh = System.AppDomain.CurrentDomain.BaseDirectory + @"Data\BMP\DM.pdf";
            // The stream, the document and the print settings are kept in fields, so they outlive
            // this call. The file is opened read-only.
            this.inFile = new FileStream(tifParh, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(this.inFile);
            this.PDFDoc = new TallComponents.PDF.Document(br);
            this.PS = new TallComponents.PDF.Printing.PrintSettings();
            // DMPrinterName is the CO printer name that SetPrinter stores when IsDm is "1".
            this.PS.PrinterName = this.DMPrinterName;
            this.PS.Duplex = System.Drawing.Printing.Duplex.Simplex;
            
            this.PS.PagePrintSettings.RenderSettings.GdiSettings.WorkAroundImageTransparencyPrintSize = true;
            // Pages print at their own size instead of being scaled to fit the paper, and only on
            // one side (simplex).
            this.PS.PagePrintSettings.ScaleToFit = false;
            this.PS.PagePrintSettings.RenderSettings.ImageSettings.ImageStripMode = TallComponents.PDF.Configuration.ImageStripMode.Upload;
            this.PS.Copies = count;
            this.PDFDoc.Print(this.PS);
        }

        /// <summary>
        /// Stamps the bill through the AntiPdf service, fetches the bill document from the ZForm2
        /// service and saves it to a temp file. It then either launches the registered
        /// DownloadXml.exe helper or writes an index file and runs the separate ECO printing
        /// program. Any exception stops the sequence and is only logged.
        /// </summary>
        private void eCOPrint()
        {
            try
            {
                using (MivaTix.Print.Services.AntiPdfServiceReference.AntiPdfSvc AntiSvc = new Services.AntiPdfServiceReference.AntiPdfSvc())
                {
                    // The client timeout is in milliseconds, so 300 * 1000 gives the stamp call
                    // five minutes.
                    AntiSvc.Timeout = 300 * 1000;
                    AntiSvc.Url = PrintClass.FDoAntiUrl;
                    if (ProxyService.ProxyEnable)
                    {
                        AntiSvc.Proxy = ProxyService.CurrentProxy;
                    }
                    // DocID must parse as an Int32 after trimming. Otherwise the exception skips
                    // everything that follows and lands in the outer catch.
                    AntiSvc.SetECOStamp(PrintClass.FCcpitCode, PrintClass.FCompCode, Int32.Parse(PrintClass.DocID.Trim()),
                        PrintClass.FeCoOwn, PrintClass.FPrintUser, (CB_PrintSignature.Checked ? "1" : "0"));                    
                }


                using (Services.ZForm2ServiceReference.ZForm2Service ZSvc = new Services.ZForm2ServiceReference.ZForm2Service())
                {
                    ZSvc.Url = PrintClass.PrintSrv; ;
                    if (ProxyService.ProxyEnable)
                    {
                        ZSvc.Proxy = ProxyService.CurrentProxy;
                    }


                    string Json = "";
                    // CompAddPrint "1" passes "1" as the last GetBill2 argument; any other value,
                    // including null, passes "0".
                    if (PrintClass.CompAddPrint == "1")
                    {                        
                        Json = ZSvc.GetBill2(PrintClass.DocID, PrintClass.CompanyID, PrintClass.UserID, PrintClass.DataType, "1");
                    }                        
                    else                        
                    {
                        Json = ZSvc.GetBill2(PrintClass.DocID, PrintClass.CompanyID, PrintClass.UserID, PrintClass.DataType, "0");
                    }                        

                    // A null response skips every file and launch step without any message.
                    if (Json != null)
                    {
                        // The working folder is eCOPrint under the user's temp path.
                        // CreateDirectory does nothing if the folder exists; if it fails, the
                        // error is logged and the later Save throws into the outer catch.
                        string tempfilePath = Path.GetTempPath() + "eCOPrint\\" ;
                        try
                        {
                            System.IO.Directory.CreateDirectory(tempfilePath);
                        }
                        catch (Exception ex)
                        {
                            LogOperate.WriteLog("eCOPrint -> CreateDirectory Err:" + ex.Message);
                        }
                        // The timestamp goes down to seven fractional-second digits, so each bill
                        // gets its own file. The index file name uses only the date, so runs on
                        // the same day overwrite one index file.
                        string EcoFile = tempfilePath + "temp_bp_" + System.DateTime.Now.ToString("yyyyMMddHHmmssfffffff") + ".xml";
                        string strEcoID = tempfilePath + "EcoId" + System.DateTime.Now.ToString("yyyyMMdd") + ".xml";

                        XmlDocument XDOC = new XmlDocument();
                        // The response is parsed as XML despite the variable name. With no
                        // resolver, external DTDs and entities are not fetched, and malformed text
                        // throws into the outer catch.
                        XDOC.XmlResolver = null;
                        XDOC.LoadXml(Json);
                        XDOC.Save(EcoFile);
                        string strIco = Application.StartupPath + "\\Pics\\xForm.ico";
                        // The primary class key is read first. If the icon file exists, the
                        // alternate key replaces it, and the URL prefixes below switch on the same
                        // test, so key and prefix always come from the same branch.
                        RegistryKey hkml = Registry.ClassesRoot.OpenSubKey("MivaTix.ZCoas\\");
                        if (File.Exists(strIco))
                        {
                            hkml = Registry.ClassesRoot.OpenSubKey("ElriNix.ZCoas\\");
                        }
                        if (hkml != null)
                        {

                            if (!string.IsNullOrEmpty(hkml.GetValue("Path").ToString()))
                            {
                                // PIBI.BI[0] is shared state. It is changed here before it is
                                // serialized, and for FX AVer "02" add-print bills the copy count
                                // is forced to "3".
                                ReportFastReport.PIBI.BI[0].PrintSignature = this.CB_PrintSignature.Checked;
                                if (PrintClass.AVer=="02" && PrintClass.DataType.ToUpper()== "FX" && PrintClass.CompAddPrint == "1")
                                    ReportFastReport.PIBI.BI[0].CopyCount = "3";
                                string otherValue = string.Format("mivatix.zcoas://command&{0}", Json)
                                    + string.Format(";{0}",
                                    JsonConvert.SerializeObject(ReportFastReport.PIBI)).Replace("\"", "'")
                                    + string.Format(";{0}", "zForm2");
                                if (File.Exists(strIco))
                                    otherValue = string.Format("ElriNix.zcoas://command&{0}", Json)
                                    + string.Format(";{0}",
                                    JsonConvert.SerializeObject(ReportFastReport.PIBI)).Replace("\"", "'")
                                    + string.Format(";{0}", "zForm2");

                                // PRC is a public field, so other code can reach the helper
                                // process. EnableRaisingEvents must be set for Exited to fire, and
                                // that is when PrintClass.DownloadXml_Exited receives the process.
                                PRC = new Process();
                                PRC.EnableRaisingEvents = true;
                                PRC.Exited += (m_sender, m_e) => PrintClass.DownloadXml_Exited(PRC, new PrcExitEventArgs(null));
                                // The helper gets one argument: the URL prefix, "command&" and the
                                // bill XML, then the serialized print info, then "zForm2", each
                                // joined by the same separator string. Double quotes in the JSON
                                // become single quotes so they cannot end the quoted command-line
                                // argument.
                                if (File.Exists(strIco))
                                    PRC.StartInfo = new
                                        ProcessStartInfo(hkml.GetValue("Path").ToString() + "\\DownloadXml.exe",
                                        string.Format("ElriNix.zcoas://command&{0}", Json)
                                        + string.Format("æææ{0}", JsonConvert.SerializeObject(ReportFastReport.PIBI)).Replace("\"", "'")
                                    + string.Format("æææ{0}", "zForm2"));
                                else
                                {
                                    PRC.StartInfo = new
                                    ProcessStartInfo(hkml.GetValue("Path").ToString() + "\\DownloadXml.exe",
                                    string.Format("mivatix.zcoas://command&{0}", Json)
                                    + string.Format("æææ{0}", JsonConvert.SerializeObject(ReportFastReport.PIBI)).Replace("\"", "'")
                                    + string.Format("æææ{0}", "zForm2"));
                                }

                                PRC.Start();
                                // The print button is disabled once the helper starts, so this
                                // window cannot launch the same bill twice.
                                this.tbPrint.Enabled = false;
                                return;
                            }
                        }
                        else
                        {
                        }
                        // Used when no helper is registered or its Path is empty. It writes an
                        // index XML that points at the saved bill, with IsPrinted false and the
                        // download time, then hands off to MivaTix.Print.ECO.exe with the
                        // signature flag, the engine name and FCoID.
                        string strLinkpos = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> \n";
                        strLinkpos += "<EcoDoc> <EcoList> <EcoItem> \n";
                        strLinkpos = strLinkpos + "<Path>" + EcoFile + "</Path><IsPrinted>false</IsPrinted> \n";
                        strLinkpos = strLinkpos + "<DownloadDateTime>" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</DownloadDateTime></EcoItem></EcoList> </EcoDoc>";
                        XDOC.LoadXml(strLinkpos);
                        XDOC.Save(strEcoID);
                        ProcessClass.RuneCOPrint(this, AppDomain.CurrentDomain.BaseDirectory + "MivaTix.Print.ECO.exe",
                            this.Bool_PrintSignature, this.PrintEngine, PrintClass.FCoID);
                    }
                    else
                    {
                    }
                }


            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("eCOPrint方法出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the printer settings dialog for the current print mode and passes IsDm through. It
        /// returns true only when the user confirms with OK.
        /// </summary>
        private bool DoSelectPrinter(string IsDm)
        {
            PrinterSettingsFrm frm = new PrinterSettingsFrm(PrintClass.FPrintMode);

            frm.IsDm = IsDm;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            else
            {
                frm.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Copies the menu check into PrintClass.IsTaoda and sends it to the report as the IsTaoda
        /// parameter. Showing the report again makes the preview reflect the change.
        /// </summary>
        private void DoTaoda()
        {
            PrintClass.IsTaoda = this.tbTaoda.Checked;
            Hashtable ht = new Hashtable();
            ht.Add("IsTaoda", PrintClass.IsTaoda);
            ReportFastReport.SetParameter(this.report, ht, false);
            this.report.FinishReport += new System.EventHandler(this.report_FinishReport);
            this.report.Show();
        }

        /// <summary>
        /// Does the same as the parameterless overload, except that it attaches the
        /// FinishReportToPrint handler instead of FinishReport.
        /// </summary>
        private void DoTaoda(bool m_Print)
        {
            PrintClass.IsTaoda = this.tbTaoda.Checked;
            Hashtable ht = new Hashtable();
            ht.Add("IsTaoda", PrintClass.IsTaoda);
            ReportFastReport.SetParameter(this.report, ht, false);
            this.report.FinishReport += new System.EventHandler(this.report_FinishReportToPrint);
            this.report.Show();

        }

        private void tbTaoda_Click(object sender, EventArgs e)
        {
            this.DoTaoda();
        }

        /// <summary>
        /// Removes the MainPage watermark image, then refreshes the report and both preview layers
        /// so the background disappears from the page on screen. It always returns true.
        /// </summary>
        private bool TaoDa()
        {
            ((FastReport.ReportPage)report.FindObject("MainPage")).Watermark.Image = null;
            report.Refresh();
            report.Preview.RefreshReport();
            report.Preview.Refresh();

            return true;
        }

        private void btExportToPDF_Click(object sender, EventArgs e)
        {
        }


        private void CustomPreviewFrm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TSB_Save_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shows the mark prompt with one of two link values, chosen by whether PrintClass.Host
        /// contains "zcoas". The check is case-sensitive.
        /// </summary>
        private void showmaitou()
        {
            MarkPrompt fmmmm = new MarkPrompt();
            if (PrintClass.Host.IndexOf("zcoas") > -1)
                fmmmm.strlink = "55501234";
            else
                fmmmm.strlink = "555012345";

            fmmmm.ShowDialog();
        }

        private void TSB_Find_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.Find();
        }

        /// <summary>
        /// Opens FastReport's page setup. It then writes MainPage's margins and paper size into
        /// ReprotConfig.xml under /Config/FX/&lt;report id&gt;/Margin, and copies the margins into
        /// the in-memory ReportFastReport.XDOC_Report so later reports in this process use them.
        /// The id comes from PrintClass.custPreview, not from this form. Any missing file, node or
        /// attribute makes the whole save fail silently, and the new setup then applies to this
        /// preview only.
        /// </summary>
        private void TSB_PageSetup_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.PageSetup();

            try
            {


                XmlDocument xd = new XmlDocument();
                string Config = Application.StartupPath + "\\ReprotConfig.xml";
                xd.Load(Config);

                FastReport.ReportPage objReportPage = (FastReport.ReportPage)this.report.FindObject("MainPage");
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["left"].Value = objReportPage.LeftMargin.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["top"].Value = objReportPage.TopMargin.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["right"].Value = objReportPage.RightMargin.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["bottom"].Value = objReportPage.BottomMargin.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["PaperHeight"].Value = objReportPage.PaperHeight.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["PaperWidth"].Value = objReportPage.PaperWidth.ToString();
                xd.Save(Config);

                ReportFastReport.XDOC_Report.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["left"].Value = objReportPage.LeftMargin.ToString();
                ReportFastReport.XDOC_Report.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["top"].Value = objReportPage.TopMargin.ToString();
                ReportFastReport.XDOC_Report.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["right"].Value = objReportPage.RightMargin.ToString();
                ReportFastReport.XDOC_Report.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["bottom"].Value = objReportPage.BottomMargin.ToString();

                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["PaperHeight"].Value = objReportPage.PaperHeight.ToString();
                xd.SelectSingleNode("/Config/FX/" + PrintClass.custPreview.sRptID + "/Margin").Attributes["PaperWidth"].Value = objReportPage.PaperWidth.ToString();
            }
            catch
            {
            }
        }

        private void TSB_PageEdit_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.EditPage();
        }

        private void TSB_FirstPage_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.First();
        }

        private void TSB_PrevPage_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.Prior();
        }

        private void TSB_NextPage_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.Next();
        }

        private void TSB_LastPage_Click(object sender, System.EventArgs e)
        {
            this.previewCtl.Last();
        }

        /// <summary>
        /// Jumps to a page only when Enter is pressed. Text that is not a number shows a notice and
        /// clears the box; any number that parses is passed straight to the preview's PageNo.
        /// </summary>
        private void TSTB_PageNo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                try
                {
                    this.previewCtl.PageNo = int.Parse(this.TSTB_PageNo.Text.Trim());
                }
                catch (FormatException)
                {
                    MessageBox.Show("无法跳转到指定页,输入的内容是一个无效的页码.", "提示"
                        , MessageBoxButtons.OK, MessageBoxIcon.Information);
                    TSTB_PageNo.Clear();
                }
            }
        }

        /// <summary>
        /// Blanks the PreView app setting in the configuration object loaded for
        /// MivaTix.Print.ZForm.exe, then closes the form. A failure in either step is ignored.
        /// </summary>
        private void TSB_Close_Click(object sender, System.EventArgs e)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration("MivaTix.Print.ZForm.exe");
                config.AppSettings.Settings["PreView"].Value = "";
            }
            catch
            {
            }
            try
            {
                this.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the page box in step when the page changes through scrolling or the navigation
        /// buttons.
        /// </summary>
        private void previewCtl_PageChanged(object sender, System.EventArgs e)
        {
            this.TSTB_PageNo.Text = this.previewCtl.PageNo.ToString();
        }

        private void CustomPreviewFrm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
        }

        private void TSB_SaveItem_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Makes sure PS.xml has Default, CO and ECO nodes and caches them in the XN_* fields, then
        /// picks a printer. With IsDm "0" the CO printer becomes the Windows default. With "1" it
        /// is only stored in DMPrinterName for DoPrintPDF. If no printer name is configured, the
        /// selection dialog decides the result.
        /// </summary>
        private bool SetPrinter(string IsDm = "0")
        {
            try
            {
                StringBuilder CfgXML = new StringBuilder();
                CfgXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                CfgXML.AppendLine("<PSConfig>");
                CfgXML.AppendLine("  <Default PN=\"\" PD=\"\" />");
                CfgXML.AppendLine("  <CO PN=\"\" PD=\"\" />");
                CfgXML.AppendLine("  <ECO PN=\"\" PD=\"\" />");
                CfgXML.AppendLine("</PSConfig>");

                // The name is relative, so it resolves against the current working directory.
                // STT_Elapsed reads PS.xml from the startup folder, and the two are the same file
                // only when the working directory is that folder.
                PSFile = "PS.xml";
                if (System.IO.File.Exists(PSFile))
                {
                    try
                    {
                        this.XDOC.Load(PSFile);
                        // A missing node is raised as an XmlException, so it goes through the same
                        // rebuild path as malformed XML. The blank template then overwrites the
                        // whole file.
                        if (XDOC.SelectSingleNode("/PSConfig/Default") == null || XDOC.SelectSingleNode("/PSConfig/CO") == null || XDOC.SelectSingleNode("/PSConfig/ECO") == null)
                        {
                            throw new XmlException();
                        }
                    }
                    catch (XmlException)
                    {
                        this.XDOC.LoadXml(CfgXML.ToString());
                        XDOC.Save(PSFile);
                    }
                }
                else
                {
                    this.XDOC.LoadXml(CfgXML.ToString());
                    XDOC.Save(PSFile);
                }

                this.XN_Default = XDOC.SelectSingleNode("/PSConfig/Default");
                this.XN_CO = XDOC.SelectSingleNode("/PSConfig/CO");
                this.XN_ECO = XDOC.SelectSingleNode("/PSConfig/ECO");

            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("Setprinter方法出错：" + ex.Message);
            }


            if (!PrintClass.FIsEco)
            {
                try
                {
                    // An empty CO printer name sends the user to the selection dialog, and the
                    // dialog's OK or Cancel becomes the return value.
                    if (string.IsNullOrEmpty(this.XN_CO.Attributes["PN"].Value))
                    {
                        return DoSelectPrinter(IsDm);
                    }
                    else
                    {
                        // For example, a stored name P with IsDm "0" switches the system default
                        // printer to P. With IsDm "1" the default stays as it is and DMPrinterName
                        // becomes P.
                        if (IsDm == "0")
                            SetDefaultPrinter(XN_CO.Attributes["PN"].Value.ToString());
                        else
                            DMPrinterName = XN_CO.Attributes["PN"].Value.ToString();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("DoSelectPrinter方法出错：" + ex.Message);
                    return false;
                }
            }
            else
            {
                try
                {
                    if (string.IsNullOrEmpty(this.XN_ECO.Attributes["PN"].Value))
                    {

                        return DoSelectPrinter(IsDm);
                    }
                    else
                    {
                        // With the default "PDFC" engine the eco path returns true without
                        // touching the system default printer.
                        if (PrintEngine != "PDFC")
                        {
                            SetDefaultPrinter(XN_ECO.Attributes["PN"].Value.ToString());
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("setPrinter方法出错：" + ex.Message);
                    return false;
                }
            }

        }


        /// <summary>
        /// The main print action. It sets up the printer unless AVer is "02" or DataType is "SR",
        /// asks for a copy count for FX AVer "02" add-print data, then branches on PrintType: the
        /// external helper, the AntiPdf-confirmed timer print, or a direct print.
        /// </summary>
        private void tbPrint_Click(object sender, EventArgs e)
        {   
            LogOperate.WriteLog("PrintClass.FDoAntiUrl:" + PrintClass.FDoAntiUrl.ToString());
            int count = 0;
            // Printer setup is skipped when either AVer is "02" or DataType is "SR". For example,
            // FX with AVer "4" runs SetPrinter, while SR with AVer "4" does not. DataType is
            // compared case-sensitively here.
            if (PrintClass.AVer != "02" && PrintClass.DataType != "SR")
            {
                if (!SetPrinter("0")) return;
            }
            // Add-print is detected by the text "addprint=1" anywhere in the input data.
            // Cancelling the copy dialog stops the print.
            if (PrintClass.AVer == "02" && PrintClass.DataType == "FX" && PrintClass.AInPutData.IndexOf("addprint=1") != -1)
            {
                FrmCopyPage frm = new FrmCopyPage();
                frm.ShowDialog();
                count = frm.count;
                if (frm.DialogResult != DialogResult.OK)
                    return ;
            }

            RegistryKey hkml = null;
            // This overwrites the shared PrintType with "" for SR AVer "02", so the switch falls
            // to the default branch and DoPrintPDF. Every later reader of PrintClass.PrintType in
            // this process also sees "".
            if (PrintClass.AVer == "02" && PrintClass.DataType == "SR") PrintClass.PrintType = "";
            switch (PrintClass.PrintType)
            {
                // PrintSrv must hold at least five comma-separated parts. For example, "u,1,c,n,s"
                // becomes the base u followed by
                // eCOPrintFileAllNew.aspx?ListID=1&CcpitCode=c&CcpitUserNo=n&docSubCode=s. Without
                // the registry key or its Path value nothing is printed.
                case "db_zformprint":
                    hkml = Registry.ClassesRoot.OpenSubKey("MivaTix.ZCoas\\");
                    if (hkml != null)
                    {
                        if (!string.IsNullOrEmpty(hkml.GetValue("Path").ToString()))
                        {
                            string[] infos = PrintClass.PrintSrv.Split(',');

                            Process.Start(new ProcessStartInfo(hkml.GetValue("Path").ToString() + "\\DownloadXml.exe", string.Format("mivatix.zcoas://command&{0}eCOPrintFileAllNew.aspx?ListID={1}&CcpitCode={2}&CcpitUserNo={3}&docSubCode={4}", infos[0], infos[1], infos[2], infos[3], infos[4])));

                            return;
                        }
                    }
                    break;
                // Needs four comma-separated parts in PrintSrv and appends IsQATAR and
                // PrintSignature, both empty. The process is tracked through PRC, and the print
                // button is disabled once the helper starts.
                case "zcoas_zformprint":
                    hkml = Registry.ClassesRoot.OpenSubKey("MivaTix.ZCoas\\");
                    if (hkml != null)
                    {
                        if (!string.IsNullOrEmpty(hkml.GetValue("Path").ToString()))
                        {
                            string[] infos = PrintClass.PrintSrv.Split(',');

                            PRC = new Process();
                            PRC.EnableRaisingEvents = true;
                            PRC.Exited += (m_sender, m_e) => PrintClass.DownloadXml_Exited(PRC, new PrcExitEventArgs(null));
                            PRC.StartInfo = new ProcessStartInfo(hkml.GetValue("Path").ToString() + "\\DownloadXml.exe",
                            string.Format("mivatix.zcoas://command&{0}PrintFileAllNew.aspx?ListID={1}&CcpitCode={2}&CcpitUserNo={3}",
                            infos[0], infos[1], infos[2], infos[3])
                            + string.Format(";IsQATAR={0},PrintSignature={1}", "", ""));

                            PRC.Start();
                            this.tbPrint.Enabled = false;
                            return;
                        }
                    }
                    else
                    {
                    }
                    break;
                case "zcoas_print":
                    // For eco bills both stamp calls go out first: the signature stamp follows
                    // CB_PrintSignature and the second stamp follows CB_SHZ, each sent as "1" or
                    // "0". Only then is the helper launched.
                    if (PrintClass.FIsEco)
                    {
                        hkml = Registry.ClassesRoot.OpenSubKey("MivaTix.ZCoas\\");
                        if (hkml != null)
                        {
                            if (!string.IsNullOrEmpty(hkml.GetValue("Path").ToString()))
                            {
                                using (MivaTix.Print.Services.AntiPdfServiceReference.AntiPdfSvc AntiSvc = new Services.AntiPdfServiceReference.AntiPdfSvc())
                                {
                                    AntiSvc.Url = PrintClass.FDoAntiUrl;
                                    if (ProxyService.ProxyEnable)
                                    {
                                        AntiSvc.Proxy = ProxyService.CurrentProxy;
                                    }
                                    AntiSvc.SetECOStamp(PrintClass.FCcpitCode, PrintClass.FCompCode, Int32.Parse(PrintClass.DocID.Trim()),
                                        PrintClass.FeCoOwn, PrintClass.FPrintUser, (CB_PrintSignature.Checked ? "1" : "0"));

                                    AntiSvc.SetCCOIC_Stamp(PrintClass.FCcpitCode, PrintClass.FCompCode, Int32.Parse(PrintClass.DocID.Trim()),
                                    PrintClass.FeCoOwn, PrintClass.FPrintUser, (CB_SHZ.Checked ? "1" : "0"));
                                }


                                ReportFastReport.PIBI.BI[0].PrintSignature = this.CB_PrintSignature.Checked;
                                // The copy count always comes from the combo text. NewCopyCount is
                                // set only while the combo is enabled, and FX AVer "02" add-print
                                // replaces the count with the number from the copy dialog.
                                ReportFastReport.PIBI.BI[0].CopyCount = CB_COPYCount.Text;
                                if (CB_COPYCount.Enabled)
                                {
                                    ReportFastReport.PIBI.BI[0].NewCopyCount = CB_COPYCount.Text;
                                }
                                if (PrintClass.AVer == "02" && PrintClass.DataType.ToUpper() == "FX" && PrintClass.AInPutData.IndexOf("addprint=1") != -1)
                                    ReportFastReport.PIBI.BI[0].CopyCount = count.ToString();
                                PRC = new Process();
                                PRC.EnableRaisingEvents = true;
                                PRC.Exited += (m_sender, m_e) => PrintClass.DownloadXml_Exited(PRC, new PrcExitEventArgs(null));
                                // The commas in PrintSrv become ampersands, so "u,a=1,b=2" becomes
                                // "command&u&a=1&b=2". The serialized print info follows after the
                                // separator string.
                                PRC.StartInfo = new
                                    ProcessStartInfo(hkml.GetValue("Path").ToString() + "\\DownloadXml.exe",
                                    string.Format("mivatix.zcoas://command&{0}", PrintClass.PrintSrv.Replace(",", "&"))
                                    + string.Format("æææ{0}", JsonConvert.SerializeObject(ReportFastReport.PIBI)).Replace("\"", "'"));

                                PRC.Start();
                                this.tbPrint.Enabled = false;
                                return;
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        using (Services.AntiPdfServiceReference.AntiPdfSvc AntiSvc = new Services.AntiPdfServiceReference.AntiPdfSvc())
                            try
                            {
                                //优惠打印
                                AntiSvc.Url = PrintClass.DoAntiSrv;
                                if (ProxyService.ProxyEnable)
                                {
                                    AntiSvc.Proxy = ProxyService.CurrentProxy;
                                }
                                // Reset on every click, so a value left over from a previous print
                                // never reaches CompletePrintFX.
                                isReisRevoke = false;
                                // A non-empty preview print number means this bill was printed
                                // before. The user must confirm a reprint, and answering No stops
                                // the print.
                                if (!string.IsNullOrEmpty(AntiSvc.GetPrintNo_FX_Preview(PrintClass.RecipientID, PrintClass.FCompCode, int.Parse(PrintClass.DocID))))
                                {
                                    if (MessageBox.Show("此单据已打印,是否重新打印?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        // GetPrintNo_FX is called once for this log line and again
                                        // for the decision, so the service is queried twice.
                                        LogOperate.WriteLog("判断是否要扣费:" + AntiSvc.GetPrintNo_FX(PrintClass.RecipientID, PrintClass.FCompCode, int.Parse(PrintClass.DocID)).ToString());
                                        if (!string.IsNullOrEmpty(AntiSvc.GetPrintNo_FX(PrintClass.RecipientID, PrintClass.FCompCode, int.Parse(PrintClass.DocID))))
                                            isReisRevoke = true;
                                        // Fires once, 1.5 seconds after this handler returns.
                                        // SynchronizingObject makes Elapsed run on the UI thread,
                                        // where the report and controls can be used.
                                        STT = new System.Timers.Timer(1500);
                                        STT.SynchronizingObject = this;
                                        STT.Elapsed += new System.Timers.ElapsedEventHandler(STT_Elapsed);
                                        STT.AutoReset = false;
                                        STT.Start();
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    // For a bill not printed before, a non-empty print number
                                    // still marks it as possibly issued already, and the dialog
                                    // shows that warning text.
                                    if (!string.IsNullOrEmpty(AntiSvc.GetPrintNo_FX(PrintClass.RecipientID, PrintClass.FCompCode, int.Parse(PrintClass.DocID))))
                                        isReisRevoke = true;
                                    if (isReisRevoke)
                                    {
                                        PrintClass.copySend = "注意：该单证可能被签发过";
                                    }
                                    else
                                        PrintClass.copySend = "";
                                    this.FPP = new FrmPreferentialPrint();
                                    FPP.sRptID = this.sRptID;
                                    FPP.CopySendDesc = PrintClass.copySend;
                                    // The next serial number is the stored SerialNo plus one, with
                                    // its leading zeros kept.
                                    string sz = ReportFastReport.XDOC_Report.SelectSingleNode("/Config/FX/" + this.sRptID + "/SerialNo").InnerText.ToString().Trim();
                                    string szChar = "";
                                    // Collects one "0" for each leading zero and stops at the
                                    // first other character.
                                    for (int nC = 0; nC < sz.Length; nC++)
                                    {
                                        if (sz.Substring(nC, 1) != "0")
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            szChar += "0";
                                        }
                                    }

                                    try
                                    {
                                        // "000123" gives "000" + 124 = "000124"; "000999" gives
                                        // "0001000"; "000" gives "0001". Text that ulong.Parse
                                        // rejects, including "", makes the serial "1".
                                        this.FPP.PrintSerialNo = szChar + (ulong.Parse(sz) + 1);
                                    }
                                    catch
                                    {
                                        this.FPP.PrintSerialNo = "1";
                                    }

                                    FPP.ShowDialog();
                                    // Cancel disposes the dialog and stops. When printing is
                                    // allowed, the dialog stays in FPP until the timer handler
                                    // closes and disposes it.
                                    if (FPP.Cancel)
                                    {
                                        FPP.Dispose();
                                        return;
                                    }
                                    if (FPP.FXAllowPrint)
                                    {
                                        STT = new System.Timers.Timer(1500);
                                        STT.SynchronizingObject = this;
                                        STT.Elapsed += new System.Timers.ElapsedEventHandler(STT_Elapsed);
                                        STT.AutoReset = false;
                                        STT.Start();
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any service or parsing error is shown in a non-modal box with
                                // its stack trace, and nothing is printed.
                                MsgBoxError.frmMsg frm = new frmMsg();
                                frm.Msg = ex.Message + "\r\n" + ex.StackTrace;
                                frm.Show();
                            }
                    }
                    break;
                default:
                    // SR AVer "02", including the case where PrintType was cleared above, prints
                    // the fixed PDF. Everything else goes to DoPrint.
                    if (PrintClass.AVer == "02" && PrintClass.DataType == "SR")
                        DoPrintPDF();
                    else
                        DoPrint();
                    break;
            }

        }

        /// <summary>
        /// A variant of the timer callback without the PS.xml step and without the CompletePrintFX
        /// report. It prints through the preview, disables printing, and runs the same follow-up
        /// steps.
        /// </summary>
        void STT_Elapsed2()
        {
            STT.Stop();
            try
            {
                report.Preview.Print();
                if (!string.IsNullOrEmpty(report.PrintSettings.Printer))
                {
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message);
            }
            // Invoke runs the button change on the UI thread, whichever thread this handler is
            // running on.
            this.Invoke(new MethodInvoker(() =>
            {
                this.tbPrint.Enabled = false;
            }));
            try
            {
                if (!string.IsNullOrEmpty(report.PrintSettings.Printer))
                {
                    switch (PrintClass.PrintType)
                    {
                        case "zcoas_print":
                            try
                            {
                                if (FPP != null)
                                {
                                    FPP.Close();
                                    FPP.Dispose();
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                    string type = PrintClass.FZCoasCoType.ToUpper();
                    switch (type)
                    {
                        case "IV":
                        case "PK":
                        case "SD":
                            // IV, PK and SD documents have their printed status sent to the ZForm2
                            // service with all three flags set to true.
                            zp.UpdatePrintStatue(type, int.Parse(PrintClass.DocID), true, true, true);
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("其它证打印回调错误:" + ex.Message);
            }
            finally
            {
                STT.Close();
            }
        }

        /// <summary>
        /// The one-shot print callback. It reloads the printer configuration from the startup
        /// folder, prints the preview, then reports the printed page count to AntiPdf. Whether or
        /// not that succeeds, it disables printing and runs the follow-up steps.
        /// </summary>
        void STT_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first so it cannot fire again while this long handler runs.
            STT.Stop();
            try
            {
                #region 读取打印机配置

                try
                {
                    StringBuilder CfgXML = new StringBuilder();
                    CfgXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                    CfgXML.AppendLine("<PSConfig>");
                    CfgXML.AppendLine("  <Default PN=\"\" PD=\"\" />");
                    CfgXML.AppendLine("  <CO PN=\"\" PD=\"\" />");
                    CfgXML.AppendLine("  <ECO PN=\"\" PD=\"\" />");
                    CfgXML.AppendLine("</PSConfig>");

                    // Unlike SetPrinter, this reads PS.xml from the startup folder. A broken file
                    // is rebuilt from the blank template in the same way, but other errors are
                    // ignored silently.
                    PSFile = Application.StartupPath + "\\PS.xml";
                    if (System.IO.File.Exists(PSFile))
                    {
                        try
                        {
                            this.XDOC.Load(PSFile);
                            if (this.XDOC.SelectSingleNode("/PSConfig/Default") == null || XDOC.SelectSingleNode("/PSConfig/CO") == null || XDOC.SelectSingleNode("/PSConfig/ECO") == null)
                            {
                                throw new XmlException();
                            }
                        }
                        catch (XmlException)
                        {
                            this.XDOC.LoadXml(CfgXML.ToString());
                            XDOC.Save(PSFile);
                        }
                    }
                    else
                    {
                        this.XDOC.LoadXml(CfgXML.ToString());
                        XDOC.Save(PSFile);
                    }

                    this.XN_Default = this.XDOC.SelectSingleNode("/PSConfig/Default");
                    this.XN_CO = XDOC.SelectSingleNode("/PSConfig/CO");
                    this.XN_ECO = XDOC.SelectSingleNode("/PSConfig/ECO");
                }
                catch (Exception)
                {
                }

                #endregion

                // With a CO printer configured, printing goes there without a dialog. With an
                // empty name, the report's own print settings are left as they were.
                if (!string.IsNullOrEmpty(XN_CO.Attributes["PN"].Value.ToString()))
                {
                    this.report.PrintSettings.Printer = XN_CO.Attributes["PN"].Value.ToString();
                    this.report.PrintSettings.ShowDialog = false;
                }

                report.Preview.Print();
                AntiService = new Services.AntiPdfServiceReference.AntiPdfSvc();
                AntiService.Url = PrintClass.DoAntiSrv;
                if (ProxyService.ProxyEnable)
                {
                    AntiService.Proxy = ProxyService.CurrentProxy;
                }
                // PageCount is the number of prepared preview pages; a 3-page bill reports
                // perCount 3. isReisRevoke tells the service this is a reissue.
                string flag = AntiService.CompletePrintFX(PrintClass.RecipientID, PrintClass.FCompCode, Int32.Parse(PrintClass.DocID), PrintClass.FPrintUser, isReisRevoke, report.Preview.PageCount);
                // Any result other than "1" triggers up to ten more calls, stopping at the first
                // "1", so there are at most eleven calls in total. Only the first call's result is
                // logged below.
                if (flag != "1")
                {
                    for (int i = 0; i < 10; i++)
                    {
                        string v2 = AntiService.CompletePrintFX(PrintClass.RecipientID, PrintClass.FCompCode, Int32.Parse(PrintClass.DocID), PrintClass.FPrintUser, isReisRevoke, report.Preview.PageCount);
                        if (v2 == "1")
                            break;
                    }
                }
                LogOperate.WriteLog("扣费CompletePrintFX方法参数：" + "ccpitCode=" + PrintClass.RecipientID + "，compCode=" + PrintClass.FCompCode + "，zfDocId=" + Int32.Parse(PrintClass.DocID).ToString() + "，printUser=" + PrintClass.FPrintUser + "，isReisRevoke=" + isReisRevoke.ToString() + "，perCount=" + report.Preview.PageCount.ToString());
                LogOperate.WriteLog("扣费返回结果：" + flag);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("STT_Elapsed事件出错：" + ex.Message);
            }
            // The print button is disabled even when printing or reporting failed, because this
            // step runs after the catch.
            this.Invoke(new MethodInvoker(() =>
            {
                this.tbPrint.Enabled = false;
            }));
            try
            {
                // The follow-up steps run only when the report has a printer name.
                if (!string.IsNullOrEmpty(report.PrintSettings.Printer))
                {
                    switch (PrintClass.PrintType)
                    {
                        // The preferential print dialog opened by tbPrint_Click is closed and
                        // disposed here, once printing has been handed off.
                        case "zcoas_print":
                            try
                            {
                                if (FPP != null)
                                {
                                    FPP.Close();
                                    FPP.Dispose();
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                    string type = PrintClass.FZCoasCoType.ToUpper();
                    switch (type)
                    {
                        case "IV":
                        case "PK":
                        case "SD":
                            zp.UpdatePrintStatue(type, int.Parse(PrintClass.DocID), true, true, true);
                            break;

                    }

                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("其它证打印回调错误:" + ex.Message);
            }
            finally
            {
                // Closes the timer in every outcome. The next print click creates a new one.
                STT.Close();
            }
        }

        private void tbPrintingOptions_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selects mode 1 ("PDFC"). The choice is written into PrintEngine.xml only if that file
        /// already exists, and entry 1 of ToolBarImages, keyed accept.png, marks the selected item.
        /// </summary>
        private void 默认ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.PrintEngine = "PDFC";
            if (File.Exists(Application.StartupPath + "\\PrintEngine.xml"))
            {
                XmlDocument xdoc = new XmlDocument();
                try
                {
                    xdoc.Load(Application.StartupPath + "\\PrintEngine.xml");
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("默认ToolStripMenuItem_Click方法出错：" + ex.Message);
                }
                xdoc.SelectSingleNode("//PrintEngine").InnerText = PrintEngine;
                xdoc.Save(Application.StartupPath + "\\PrintEngine.xml");
            }
            this.toolStripButton1.DropDownItems[0].Image = ToolBarImages.Images[1];
            this.toolStripButton1.DropDownItems[1].Image = null;
            this.toolStripButton1.DropDownItems[2].Image = null;
        }

        /// <summary>
        /// Unlike modes 1 and 2, this always writes PrintEngine.xml from scratch, whether or not
        /// the file existed, and it marks item index 1.
        /// </summary>
        private void adobeReaderToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            //设置printEngine.xml为Adobe Reader
            XmlDocument xdoc = new XmlDocument();
            StringBuilder sbXml = new StringBuilder();
            sbXml.AppendLine("<?xml version=\"1.0\"?>");
            sbXml.AppendLine("<PrintEngine>Adobe Reader</PrintEngine>");
            xdoc.InnerXml = sbXml.ToString();
            xdoc.Save(Application.StartupPath + "\\PrintEngine.xml");
            this.toolStripButton1.DropDownItems[1].Image = ToolBarImages.Images[1];
            this.toolStripButton1.DropDownItems[0].Image = null;
            this.toolStripButton1.DropDownItems[2].Image = null;
            this.PrintEngine = "Adobe Reader";
        }

        /// <summary>
        /// Writes PrintEngine.xml from scratch like the handler above and marks item index 2 as
        /// selected.
        /// </summary>
        private void windowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            XmlDocument xdoc = new XmlDocument();
            StringBuilder sbXml = new StringBuilder();
            sbXml.AppendLine("<?xml version=\"1.0\"?>");
            sbXml.AppendLine("<PrintEngine>Foxit Reader</PrintEngine>");
            xdoc.InnerXml = sbXml.ToString();
            xdoc.Save(Application.StartupPath + "\\PrintEngine.xml");
            this.toolStripButton1.DropDownItems[2].Image = ToolBarImages.Images[1];
            this.toolStripButton1.DropDownItems[0].Image = null;
            this.toolStripButton1.DropDownItems[1].Image = null;
            this.PrintEngine = "Foxit Reader";
        }

        /// <summary>
        /// Each item in the hidden menu toggles or opens something; the designer gives each one a
        /// Ctrl shortcut.
        /// </summary>
        private void viewEditerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TSB_PageEdit.Visible = !TSB_PageEdit.Visible;
        }

        /// <summary>
        /// Opens the eCOPrint temp folder in the shell. A missing folder or shell error is ignored.
        /// </summary>
        private void openEcoDirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process ProcEco = new System.Diagnostics.Process();
                ProcEco.StartInfo = new ProcessStartInfo(System.IO.Path.GetTempPath() + "\\eCOPrint\\");
                ProcEco.Start();
            }
            catch { }
        }

        /// <summary>
        /// Opens SysVar.TempPath in the shell. Nothing catches exceptions here, so a missing path
        /// raises to the caller.
        /// </summary>
        private void openTempZFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process ProcEco = new System.Diagnostics.Process();
            ProcEco.StartInfo = new ProcessStartInfo(SysVar.TempPath);
            ProcEco.Start();
        }

        private void viewCOPTaberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ViewCOPrintOption();

        }

        /// <summary>
        /// Shows or hides the coloured option strip with the copy count, stamp and signature
        /// controls.
        /// </summary>
        private void ViewCOPrintOption()
        {
            this.Panel_COP.Visible = !this.Panel_COP.Visible;

        }

        /// <summary>
        /// Switches to mode 2 only if a PDF reader install path is found; otherwise it shows a
        /// notice and keeps the current engine. The choice is saved to PrintEngine.xml when that
        /// file exists.
        /// </summary>
        private void 模式2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (!CheckAdobeInstall())
                {
                    MsgBoxEx.ShowDialog("AdobeReader", new MsgBoxEx());
                    return;
                }
                this.PrintEngine = "Adobe";
                if (File.Exists(Application.StartupPath + "\\PrintEngine.xml") == true)
                {
                    XmlDocument xdoc = new XmlDocument();
                    try
                    {
                        xdoc.Load(Application.StartupPath + "\\PrintEngine.xml");
                    }
                    catch (Exception ex)
                    {
                        frmMsg frm = new frmMsg();
                        frm.Msg = ex.Message + "\r\n" + ex.StackTrace;
                        frm.Show();
                        LogOperate.WriteLog("模式2ToolStripMenuItem_Click方法出错：" + ex.Message);
                    }
                    xdoc.SelectSingleNode("//PrintEngine").InnerText = this.PrintEngine;
                    xdoc.Save(Application.StartupPath + "\\PrintEngine.xml");
                }
                this.toolStripButton1.DropDownItems[0].Image = null;
                this.toolStripButton1.DropDownItems[1].Image = ToolBarImages.Images[1];
                this.toolStripButton1.DropDownItems[2].Image = null;

            }
            catch (Exception ex)
            {
                frmMsg frm = new frmMsg();
                frm.Msg = "检测Adobe功能组件：" + ex.Message + "\r\n" + ex.StackTrace;
                frm.Show();
            }
        }

        /// <summary>
        /// Checks the install-path registry keys in order, three versions under the current user
        /// and then two machine-wide keys, and takes the first key that exists. It returns true
        /// when that key's default value is non-empty.
        /// </summary>
        public static bool CheckAdobeInstall()
        {

            RegistryKey rk2 = Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Acrobat Reader\\9.0\\InstallPath\\")
                  ?? Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Acrobat Reader\\10.0\\InstallPath\\")
               ?? Registry.CurrentUser.OpenSubKey("Software\\Adobe\\Acrobat Reader\\11.0\\InstallPath\\")
               ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\Adobe\\Acrobat Reader\\DC\\InstallPath\\")
                 ?? Registry.LocalMachine.OpenSubKey("Software\\Policies\\Adobe\\Acrobat Reader\\DC\\");
            if (rk2 != null)
            {
                return !string.IsNullOrEmpty(rk2.GetValue(null).ToString());
            }
            else return false;
        }

        /// <summary>
        /// Shows or hides the print-mode split button, which the designer hides by default.
        /// </summary>
        private void modeSelectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton1.Visible = !this.toolStripButton1.Visible;
        }

        private void CB_PrintSignature_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// SR AVer "02" selects the printer for the fixed-PDF path ("1"); everything else selects
        /// the normal printer ("0"). The dialog result is not used.
        /// </summary>
        private void tbSelectPrinter_Click(object sender, EventArgs e)
        {

            if (PrintClass.DataType == "SR" && PrintClass.AVer == "02")
                DoSelectPrinter("1");
            else
                DoSelectPrinter("0");

        }

        /// <summary>
        /// Shows or hides the signature checkbox. Its state feeds the stamp calls and
        /// PIBI.BI[0].PrintSignature.
        /// </summary>
        private void printSingerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CB_PrintSignature.Visible = !this.CB_PrintSignature.Visible;
        }

        private void tbDesign_Click(object sender, EventArgs e)
        {

        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {

        }

        private void toolStripButton3_MouseEnter(object sender, EventArgs e)
        {

        }

        private void myInstaller6_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {

        }

        /// <summary>
        /// Exports the preview's report as image files with FastReport's image exporter.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            FastReport.Export.Image.ImageExport imageExport = new FastReport.Export.Image.ImageExport();
            imageExport.Export(previewCtl.Report);
        }

        /// <summary>
        /// Exports the live report to PDF. Export errors are logged instead of shown.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                FastReport.Export.Pdf.PDFExport pDFExport = new FastReport.Export.Pdf.PDFExport();
                pDFExport.Export(this.report);
            }
            catch (Exception ex) { LogOperate.WriteLog("导出报错：" + ex.Message); }
        }

        /// <summary>
        /// Exports through FastReport's RTF exporter, which sits behind the Word menu item.
        /// </summary>
        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            FastReport.Export.RichText.RTFExport rTFExport = new FastReport.Export.RichText.RTFExport();
            rTFExport.Export(previewCtl.Report);
        }

        private void myInstaller10_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {

        }

        private void toolStripMenuItem2_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Paints a vertical gradient from a lighter pink down to the panel's base colour. The fill
        /// covers the form's client rectangle, but the panel's clipping limits drawing to the
        /// panel. Painting errors are ignored.
        /// </summary>
        private void Panel_COP_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                LinearGradientBrush br = new LinearGradientBrush(this.Panel_COP.ClientRectangle, Color.FromArgb(240, 138, 140), Color.FromArgb(233, 101, 124), LinearGradientMode.Vertical);
                g.FillRectangle(br, this.ClientRectangle);
            }
            catch
            {

            }
        }

        private void custPreview_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the next bill through a new PrintClass instance with the shared DataUrl and "1";
        /// this preview window stays open.
        /// </summary>
        private void tb_NextOne_Click(object sender, EventArgs e)
        {
            PrintClass custPreview1 = new PrintClass();
            custPreview1.ShowReport(PrintClass.DataUrl, "1");
        }

        private void CB_COPYCount_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
