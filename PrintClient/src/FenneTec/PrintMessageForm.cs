/*
 * Runs the print-queue window: a grid bound to a DataTable keyed by CoID lists bills, and each
 * bill's merged PDF is printed through either an Adobe ActiveX viewer or the TallComponents PDF
 * library, chosen by Program.PrintEngine. After each print, a thread-pool task polls the spooler
 * and sets PrintSuccess. On Shown it reads or rebuilds PS.xml to pick the eCO printer, writes this
 * window's handle to CONFIG\ECOFRM.xml, adds the two fixed tree groups, and copies a
 * printer-specific BGS PDF into CryptoPDF2. Failed downloads go into a dictionary and a checked
 * list, and re-downloading them runs as a chain: one WebClient async download at a time, each
 * completion starting the next, with up to three retries per file. The grid, the printer nodes and
 * the Program pools are shared with callers that reach this form through Program.printMsgForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Xml;
using System.Collections.Specialized;
using System.Net;
using System.Diagnostics;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using FenneTec.Actions;
using MivaTix.Print.Forms;
using FenneTec.Entities;
using MivaTix.Print.Services.net.zform.eco.ws;
using MivaTix.Print.Services.ZForm2ServiceReference;
using TallComponents.PDF;
using System.Runtime.InteropServices;
using MivaTix.Print.Services.AntiPdfServiceReference;

namespace FenneTec
{
    public partial class PrintMessageForm : Form
    {
        #region 字段
        [DllImport("User32.dll")]
        private extern static int SendMessage(IntPtr wnd, int msg, IntPtr wP, IntPtr lP);

        /// <summary>
        /// Changes the Windows default printer by name. SetPrinter uses it to make the ECO printer
        /// the default, and FormClosing uses it to put back the Default printer from PS.xml;
        /// neither does so in PDFC mode, because PDFC names its printer directly.
        /// </summary>
        [DllImport("winspool.drv")]
        public static extern bool SetDefaultPrinter(string Name);

        public CCheckPrinter CCP = new CCheckPrinter();
        /// <summary>
        /// Holds PS.xml as loaded or rebuilt by SetPrinter; XN_Default, XN_CO and XN_ECO are nodes
        /// selected from this document.
        /// </summary>
        private XmlDocument XDOC = new XmlDocument();

        MivaTix.Print.Services.AntiPdfServiceReference.AntiPdfSvc antiPdfSvc { get; set; }
        /// <summary>
        /// Static, so it is one flag for the whole process. This form sets it false on load and on
        /// Continue, and true on Pause.
        /// </summary>
        public static bool PausePrint = false;
        /// <summary>
        /// In each PS.xml node the PN attribute holds a printer name and PD holds a driver name.
        /// Both are empty strings in the template SetPrinter writes.
        /// </summary>
        public XmlNode XN_Default { get; set; }
        public XmlNode XN_CO { get; set; }
        public XmlNode XN_ECO { get; set; }
        /// <summary>
        /// Reset to false by PrintInvoke, then set by Push on a pool thread: true once the spooler
        /// reports the job, false when the poll times out.
        /// </summary>
        public bool PrintSuccess;
        public XmlDocument Simplicity_XDOC { get; set; }
        public XmlNodeList Simplicity_XNL { get; set; }
        /// <summary>
        /// Grid data source with seven string columns. Rows.Find relies on the CoID primary key
        /// that LoadGrid sets.
        /// </summary>
        public DataTable table = null;
        public Bill curbill = null;
        /// <summary>
        /// Created on the first Adobe-engine print and kept for later prints, so the control is
        /// built and added to the form only once.
        /// </summary>
        private AxAcroPDFLib.AxAcroPDF axAcroPDF = null;
        private PrinterStatusTimer printerStatusTimer = new PrinterStatusTimer();
        /// <summary>
        /// Maps the short file name (the last URL segment up to its first dot) to the full download
        /// URL. DownloadFail fills it and the re-download button drains it.
        /// </summary>
        public Dictionary<String, String> DictDamagedFiles { get; set; }
        public Dictionary<String, String> DictDamagedFilesSelected { get; set; }
        /// <summary>
        /// A Dictionary enumerator is a struct, so reading this property returns a copy;
        /// MoveDictEnumerator writes the advanced copy back so the position is kept between
        /// download callbacks.
        /// </summary>
        public Dictionary<String, String>.Enumerator DictEnumerator { get; set; }
        /// <summary>
        /// One WebClient serves every re-download, so the downloads run one after another; its
        /// events are wired once in the constructor.
        /// </summary>
        private WebClient WC { get; set; }
        private NameValueCollection ECOPrinters { get; set; }
        public bool ReDownloadComplete = false;
        private String PSFile { get; set; }
        private String ReportConfigFile { get; set; }
        /// <summary>
        /// Retry count for the file now being re-downloaded. It is capped at 3 and reset to 0
        /// whenever a file finishes or is given up.
        /// </summary>
        private int Retry = 0;
        #endregion
        #region 构造函数

        public PrintMessageForm()
        {
            // Controls must exist before the constructor's own setup runs, since later handlers
            // write to the status labels.
            InitializeComponent();
            DictDamagedFiles = new Dictionary<String, String>();
            DictDamagedFilesSelected = new Dictionary<String, String>();
            WC = new WebClient();
            // The handlers are attached once here, so every later DownloadFileAsync call reports
            // progress and completion through them.
            WC.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WC_DownloadProgressChanged);
            WC.DownloadFileCompleted += new AsyncCompletedEventHandler(WC_DownloadFileCompleted);
        }

        #endregion
        #region 方法
        private DialogResult DoSelectPrinter()
        {
            // Opens the printer settings dialog modally with argument 1. SetPrinter returns its
            // DialogResult when PS.xml names no eCO printer, and Shown assigns that result to this
            // form.
            PrinterSettingsFrm frm = new PrinterSettingsFrm(1);
            return frm.ShowDialog(); 
        }
        #region event
        private void Form1_Load(object sender, EventArgs e)
        {
            PausePrint = false;
            // Docks the window into the bottom-right corner of the primary screen's working area.
            // For example, a 1920×1040 working area and a 640×400 window give Top 640 and Left
            // 1280.
            this.Top = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height;
            this.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width;
            // A static switch: it stops WinForms from throwing on cross-thread control access for
            // every form in the process, not just this one.
            Form.CheckForIllegalCrossThreadCalls = false;
            string ct_Assets = Application.StartupPath + @"\Pics\xForm.ico";
            if (File.Exists(ct_Assets)) this.Icon = new Icon(ct_Assets);
            // The grid table must exist before any AddRow or UpdateState call, because those
            // methods look rows up in it.
            LoadGrid();
            // Clears merged PDFs left in Program.MergePDFPath from an earlier run.
            DeleteMergeFile();
        }

        private void axAcroPDF_OnMessage(object sender, EventArgs e)
        {

        }

        private void axAcroPDF_OnError(object sender, EventArgs e)
        {

        }
        #endregion
        #endregion
        #region 第一种方式打印
        /// <summary>
        /// 第一种方式打印
        /// </summary>
        public void PrintInvoke(object obj)
        {
            try
            {
                // Cleared first so that a parse or print failure below leaves the result as not
                // printed.
                PrintSuccess = false;
                // Expects at least seven strings: total pages, originals, copies, merged file
                // path, invoice number, a flag whose value "02" selects the special copy layout,
                // and the CCPIT code. A short array or non-numeric count throws, and the catch
                // only logs it.
                string[] prm = (string[])obj;
                LogOperate.WriteLog("总页数：" + prm[0] + ",正本页数：" + prm[1] + "，副本页数：" + prm[2] + "，贸促会编码：" + prm[6]);
                PrintPDFFile(int.Parse(prm[0]), int.Parse(prm[1]), int.Parse(prm[2]), prm[3], prm[4], prm[5], prm[6]);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("操作PrintInvoke出错：" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        public bool LoadPDFFile(string mergeFilePath)
        {
            bool _Result = false;
            // A missing file returns false without touching the control. The caller needs
            // axAcroPDF to have been created already.
            if (!File.Exists(mergeFilePath)) return false;  
            try
            {
                // The result is true only when the control reports the file loaded. A false return
                // or an exception both yield false, so the Adobe branch then skips printing and
                // Push.
                if (axAcroPDF.LoadFile(mergeFilePath))
                {
                    LogOperate.WriteLog("1 axAcroPDF.LoadFile:" + mergeFilePath);
                    return true;
                }
            }
            catch (Exception)
            {
                _Result = false;
            }
            return _Result;
        }
        public void PrintPDFFile(int totalPageCount, int eCOOriginalCount, int eCOCopyCount, string mergeFilePath, string m_InvoiceNo, string isDongmeng = null,string CcpitCode="")
        {
            int perOwnerPages = 0;
            // This assignment changes the global engine, so later prints stay on PDFC even for
            // other invoices.
            if (m_InvoiceNo == "DMprint")
                Program.PrintEngine = "PDFC";
            // Only "Adobe" and "PDFC" are handled; any other engine value falls through and prints
            // nothing.
            switch (Program.PrintEngine)
            {

                case "Adobe":
                    // The page math assumes the merged file holds three equal blocks, taken in
                    // order as the first block and the blocks after it, and uses integer division.
                    // For example, 6 pages give 2 pages per block. Unlike PDFC, -1 is not treated
                    // as "count from the document" here.
                    perOwnerPages = totalPageCount / 3;
                    if (axAcroPDF == null)
                    {
                        axAcroPDF = new AxAcroPDFLib.AxAcroPDF();
                        // If attaching OnMessage throws, the error is ignored so the control can
                        // still be set up.
                        try
                        {
                            axAcroPDF.OnMessage += new EventHandler(axAcroPDF_OnMessage);
                        }
                        catch { }
                        ((System.ComponentModel.ISupportInitialize)(this.axAcroPDF)).BeginInit();
                        this.SuspendLayout();
                        this.axAcroPDF.Enabled = true;
                        this.axAcroPDF.Location = new System.Drawing.Point(41, 30);
                        this.axAcroPDF.Name = "axAcroPDF";
                        // The ActiveX state is read from this form's resource file under the key
                        // axAcroPDF.OcxState, so that resource must exist for creation to succeed.
                        this.axAcroPDF.OcxState = ((System.Windows.Forms.AxHost.State)(new System.ComponentModel.ComponentResourceManager(typeof(PrintMessageForm)).GetObject("axAcroPDF.OcxState")));
                        this.axAcroPDF.Size = new System.Drawing.Size(192, 192);
                        this.axAcroPDF.TabIndex = 11;
                        this.axAcroPDF.OnError += new EventHandler(axAcroPDF_OnError);
                        // Adding the control to the form gives the ActiveX host a parent window,
                        // which it needs before it can load or print.
                        this.Controls.Add(axAcroPDF);
                        ((System.ComponentModel.ISupportInitialize)(this.axAcroPDF)).EndInit();
                    }
                    #region printAdobe
                    try
                    {


                        if (LoadPDFFile(mergeFilePath))
                        {
                            axAcroPDF.gotoLastPage();
                            LogOperate.WriteLog("eCOOriginalCount:" + eCOOriginalCount.ToString() + ",eCOCopyCount:" + eCOCopyCount.ToString());
                            if (eCOOriginalCount == 0)
                            {
                                if (eCOCopyCount == 1)
                                {
                                    LogOperate.WriteLog(string.Format("0正1付:{0},{1}", perOwnerPages, perOwnerPages));
                                    // No originals and one copy prints the second block only. With
                                    // 6 pages and perOwnerPages 2, that is pages 3 to 4.
                                    axAcroPDF.printPages(perOwnerPages + 1, perOwnerPages * 2);
                                }
                                else if (eCOCopyCount > 1)
                                {
                                    if (!String.IsNullOrEmpty(isDongmeng) && isDongmeng == "02")
                                    {
                                        if (eCOCopyCount == 3)
                                        {
                                            // With block size 0 or 1, the start offset uses block
                                            // size + 1, so halving still gives at least 1.
                                            // Example: 6 pages, per 2 → pages 5 to 6. Example: 3
                                            // pages, per 1 → pages 3 to 3.
                                            int perOwnerPages1 = perOwnerPages;
                                            if (perOwnerPages <= 1) perOwnerPages1 = perOwnerPages + 1;
                                            axAcroPDF.printPages(totalPageCount - perOwnerPages + perOwnerPages1 / 2, totalPageCount);
                                        }
                                        if (eCOCopyCount == 2)
                                            axAcroPDF.printPages(perOwnerPages + 1, totalPageCount);
                                        LogOperate.WriteLog(string.Format("东盟证书第二副页:{0},{1}", perOwnerPages, totalPageCount));
                                    }
                                    else
                                    {
                                        LogOperate.WriteLog(string.Format("0正2付以上:{0},{1}", perOwnerPages, totalPageCount));
                                        // Skips one share of the pages when the total is split
                                        // into copies+1 equal shares. For example, 6 pages and 2
                                        // copies give 6/3+1 = 3, so pages 3 to 6 print; 8 pages
                                        // and 3 copies give pages 3 to 8.
                                        axAcroPDF.printPages(totalPageCount / (eCOCopyCount + 1) + 1, totalPageCount);
                                    }
                                }
                            }
                            else
                            {
                                if (eCOCopyCount == 0)
                                {
                                    LogOperate.WriteLog(string.Format("1正0付:{0}", perOwnerPages));
                                    // One original and no copy prints only the first block: 6
                                    // pages → 1 to 2.
                                    axAcroPDF.printPages(1, perOwnerPages);
                                }
                                else if (eCOCopyCount == 1)
                                {
                                    LogOperate.WriteLog(string.Format("1正1付:{0}", perOwnerPages));
                                    // One original and one copy prints the first two blocks: 6
                                    // pages → 1 to 4.
                                    axAcroPDF.printPages(1, perOwnerPages * 2);
                                }
                                else
                                {
                                    LogOperate.WriteLog(string.Format("1正2付:{0}", "printAll"));
                                    // Originals with two or more copies print the whole file.
                                    axAcroPDF.printAll();
                                }
                            }
                            LogOperate.WriteLog("Exec Printed, Check Push Status.Adobe");
                            // Push gets the name to look for in the spooler. The Adobe branch
                            // passes the file path; the PDFC branch passes the invoice number it
                            // also sets as the document title.
                            ThreadPool.QueueUserWorkItem(Push, mergeFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogOperate.WriteLog("推送PDF出错：" + ex.Message + "\r\n");
                        // A thrown error marks the print as failed. Push is not queued unless
                        // printing was issued.
                        PrintSuccess = false;
                    }

                    #endregion
                    break;
                case "PDFC":
                    System.IO.FileStream inStream = null;
                    try
                    {
                        // Takes the file name up to its first dot. The Substring below needs at
                        // least six characters; a shorter name throws, and the catch logs it.
                        String TDocName = Path.GetFileName(mergeFilePath).Split('.')[0];
                        inStream = new System.IO.FileStream(mergeFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.IO.BinaryReader r = new System.IO.BinaryReader(inStream);
                        TallComponents.PDF.Document tdoc = new TallComponents.PDF.Document(r, String.Format("ZOOM{0}", TDocName.Substring(TDocName.Length - 6)));
                        TallComponents.PDF.Printing.PrintSettings ps = new TallComponents.PDF.Printing.PrintSettings();
                        // Uses the ECO printer from PS.xml when one is set, otherwise the system
                        // default printer as reported by a fresh PrintDocument.
                        if (String.IsNullOrEmpty(Program.eCOPrinterName))
                        {
                            ps.PrinterName = new PrintDocument().PrinterSettings.PrinterName;
                        }
                        else
                        {
                            ps.PrinterName = Program.eCOPrinterName;
                        }

                        // Forces one-sided printing whatever the driver default is.
                        ps.Duplex = System.Drawing.Printing.Duplex.Simplex;
                        #region ICC
                        bool printtype = true;
                        MivaTix.Print.Services.net.zform.eco.ws.AntiPdfSvc svc = new MivaTix.Print.Services.net.zform.eco.ws.AntiPdfSvc();
                        try
                        {
                            LogOperate.WriteLog("打印方式网址:" + Program.CurBill.BILL.DoAntiUrl);
                            svc.Url = Program.CurBill.BILL.DoAntiUrl;
                            // The per-code setting comes from the web service at the bill's
                            // DoAntiUrl. A return of 2 turns the GDI transparency workaround off;
                            // any other value, or any failure to reach the service, leaves it on.
                            int icchelper = svc.getGdiSettings1(CcpitCode);
                            if (icchelper == 2)
                                printtype = false;
                            else
                                printtype = true;
                        }
                        catch
                        {
                            printtype = true;
                        }
                        finally
                        {
                            // Disposed in finally so the service proxy is released on both the
                            // success and the error path.
                            if (svc != null) svc.Dispose();
                        }
                        LogOperate.WriteLog("printtype:" + printtype);
                        ps.PagePrintSettings.RenderSettings.GdiSettings.WorkAroundImageTransparencyPrintSize = printtype;
                        #endregion
                        // -1 means the caller does not know the page count, so both the total and
                        // the block size come from the loaded document. For example, 9 pages give
                        // a block size of 3.
                        if (totalPageCount == -1)
                        {
                            perOwnerPages = tdoc.Pages.Count / 3;
                            totalPageCount = tdoc.Pages.Count;
                        }
                        else
                        {
                            perOwnerPages = totalPageCount / 3;
                        }
                        if (eCOOriginalCount == 0)
                        {
                            if (eCOCopyCount == 1)
                            {
                                // PagesAsString takes a range such as "3-4"; the cases below
                                // mirror the Adobe branch's page math.
                                ps.PagesAsString = String.Format("{0}-{1}", perOwnerPages + 1, perOwnerPages * 2);
                            }
                            else if (eCOCopyCount > 1)
                            {
                                if (!String.IsNullOrEmpty(isDongmeng) && isDongmeng == "02")
                                {
                                    if (eCOCopyCount == 3)
                                    {
                                        int perOwnerPages1 = perOwnerPages;
                                        if (perOwnerPages <= 1) perOwnerPages1 = perOwnerPages + 1;
                                        // Same offset rule as the Adobe branch. Example: 9 pages,
                                        // per 3 → "8-9".
                                        ps.PagesAsString = String.Format("{0}-{1}", totalPageCount - perOwnerPages + perOwnerPages1 / 2, totalPageCount);
                                    }
                                    if (eCOCopyCount == 2)
                                        ps.PagesAsString = String.Format("{0}-{1}", perOwnerPages + 1, totalPageCount);
                                }
                                else
                                {
                                    // Example: 9 pages, 2 copies → 9/3+1 = 4, so "4-9".
                                    ps.PagesAsString = String.Format("{0}-{1}", totalPageCount / (eCOCopyCount + 1) + 1, totalPageCount);
                                }
                            }
                            LogOperate.WriteLog("totalPageCount：" + totalPageCount + ",perOwnerPages：" + perOwnerPages);
                        }
                        else
                        {
                            if (eCOCopyCount == 0)
                            {
                                ps.PagesAsString = String.Format("{0}-{1}", "1", perOwnerPages);
                            }
                            else if (eCOCopyCount == 1)
                            {
                                ps.PagesAsString = String.Format("{0}-{1}", "1", perOwnerPages * 2);
                            }
                            else
                            {
                                // Originals with two or more copies print the whole document,
                                // using its real page count.
                                ps.PagesAsString = String.Format("{0}-{1}", "1", tdoc.Pages.Count.ToString());
                            }
                        }
                        ps.PagePrintSettings.ScaleToFit = false;
                        ps.PagePrintSettings.RenderSettings.ImageSettings.ImageStripMode =
                        TallComponents.PDF.Configuration.ImageStripMode.AutoDetect;

                        // A single copy is printed; how many originals and copies come out is set
                        // only by the page range.
                        ps.Copies = 1;
                        // Setting the title to the invoice number gives Push, queued next with
                        // that same number, a name to find in the spooler.
                        tdoc.DocumentInfo.Title = m_InvoiceNo;
                        // Queued before Print is called, so polling is already running while the
                        // job is being spooled.
                        ThreadPool.QueueUserWorkItem(Push, m_InvoiceNo);
                        tdoc.Print(ps);
                        LogOperate.WriteLog("Exec Printed.PDFC");
                    }
                    catch (Exception ex)
                    {
                        LogOperate.WriteLog("PDFC Mode Error:" + ex.InnerException + "\r\n" + ex.Message);
                    }
                    finally
                    {
                        // Closing the stream in finally releases the merged file even when loading
                        // or printing throws.
                        if (inStream != null) inStream.Close();
                    }
                    break;
            }
        }
        #endregion
        #region SimplicityPrintPDFFile
        public void SimplicityPrintPDFFile(int eCOOriginalCount, int eCOCopyCount, string mergeFilePath, string m_InvoiceNo, string m_Password)
        {
        }
        /// <summary>
        /// Polls the spooler for a job matching the given name every 100 ms until it is found or
        /// the PrintOverTime setting (in ms) runs out. A missing or non-numeric setting throws; the
        /// catch only logs it and PrintSuccess keeps its earlier value.
        /// </summary>
        private void Push(object mergeFilePath)
        {
            try
            {
                string PN = "";
                switch (Program.PrintEngine)
                {
                    case "PDFC":
                        // PDFC prints to the PS.xml ECO printer, so the queue to check comes from
                        // that node; other engines print to the Windows default printer.
                        PN = Program.printMsgForm.XN_ECO.Attributes["PN"].Value.ToString();
                        break;
                    default:
                        PN = new PrintDocument().PrinterSettings.PrinterName;
                        break;
                }
                int overTime = int.Parse(ConfigurationManager.AppSettings["PrintOverTime"].ToString());//超时时间
                // Converts the timeout into a number of 100 ms polls. For example, 30000 gives
                // 300, and because the counter is compared before it increments, up to 301 checks
                // run, about 30 seconds.
                int threadSleepMillisecondsCount = overTime / 100;

                int currentRunCount = 0;
                var time = DateTime.Now;
                while (true)
                {
                    if (currentRunCount++ > threadSleepMillisecondsCount)
                    {
                        PrintSuccess = false;
                        return;
                    }
                    // A result of 1 is treated as the job being present in that printer's queue.
                    if (PrinterAPI.CheckDocInPrintJob(PN, mergeFilePath.ToString()) == 1)
                    {
                        LogOperate.WriteDebug("PDF:" + mergeFilePath.ToString() + " 推送完成.");
                        PrintSuccess = true;
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("PDF推送Push失败，" + ex.Message);
            }
        }
        #endregion
        #region 打印状态刷新
        /// <summary>
        /// 打印状态刷新
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateState(object obj)
        {
            Bill bill = null;
            try
            {
                bill = (Bill)obj;
                // A null bill or an unknown CoID leaves the grid unchanged. A non-Bill argument
                // throws on the cast, and the catch logs it.
                if (bill == null) return;
                DataRow DR = table.Rows.Find(bill.CoID);
                if (DR == null) return;
                // The invoice number is written back only when it differs, so a bill whose number
                // changed after it was queued shows the new value.
                if (DR["InvoiceNo"].ToString() != bill.InvoiceNo)
                {
                    DR["InvoiceNo"] = bill.InvoiceNo;
                }
                DR["State"] = bill.State;
                // Commits the edit so the row stays in the Unchanged state; the bound grid picks
                // up the new value from the table.
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("刷新状态出错：" + ex.Message);
            }
        }
        /// <summary>
        /// 打印状态刷新
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateState(object obj, string aState)
        {
            Bill bill = null;
            try
            {
                bill = (Bill)obj;
                if (bill == null) return;
                DataRow DR = table.Rows.Find(bill.CoID);
                if (DR == null) return;

                // Writes the given text in place of the bill's own State, for callers that want to
                // show a message other than the stored state.
                DR["State"] = aState;
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("刷新状态出错：" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// 刷新打印机状态
        /// </summary>
        /// <param name="obj"></param>
        public void UpdatePrinterState(object obj)
        {
            string status = null;
            try
            {
                // A null argument throws here and returns after logging, so the label is left as
                // it was.
                status = obj.ToString();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("刷新打印机状态出错：" + ex.Message);
                return;
            }
            if (status == null) return;
            // Invoke runs the label update on the UI thread and blocks the caller until it is
            // done.
            this.Invoke(new MethodInvoker(//Lambda表达式实现
                () =>
                {
                    stPrintStatus.Text = "打印机状态：" + status;
                }
            ));
        }
        #endregion
        #region DataGridView操作
        /// <summary>
        /// 新增一行
        /// </summary>
        /// <param name="obj"></param>
        public void AddRow(object obj)
        {
            Bill bill = null;
            try
            {
                bill = (Bill)obj;
                if (bill == null) return;
                DataRow DR = table.Rows.Find(bill.CoID);
                // A bill whose CoID is already listed is ignored, so repeated calls for the same
                // bill add one row only.
                if (DR != null) return;
                // The print text reads "N份正本/M份副本". When there are no originals, one copy is
                // subtracted: originals "0" and copies "3" give "0份正本/2份副本", while "1" and "2"
                // give "1份正本/2份副本". A non-numeric copy count throws and no row is added.
                AddRow("0", bill.InvoiceNo, bill.State,bill.eCOOriginalCount + "份正本/" +
                    (bill.eCOOriginalCount == "0" ? (int.Parse(bill.eCOCopyCount) - 1).ToString() : bill.eCOCopyCount) + "份副本",
                    bill.CompCode, bill.CompName, bill.CoID);
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("AddRow出错：" + ex.Message);
            }
        }
        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="obj">Bill</param>
        public void DeleteRow(object obj)
        {
            Bill bill = null;
            try
            {
                bill = (Bill)obj;
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("DeleteRow出错：" + ex.Message);
                return;
            }
            if (bill == null) return;
            try
            {
                DataRow DR = table.Rows.Find(bill.CoID);
                if (DR == null) return;
                table.Rows.Remove(DR);
                table.AcceptChanges();
                // The count label is refreshed on the UI thread from the table's remaining rows.
                this.Invoke(new MethodInvoker(//Lambda表达式实现
                        () =>
                        {
                            stPrintQty.Text = "当前打印数量为: " + table.Rows.Count + " 个";
                        }
                    ));
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="obj"></param>
        public void Clear(object obj)
        {
            try
            {
                // Replaces the table with a new, empty one with the same seven string columns and
                // rebinds the grid to it, so earlier rows are dropped.
                table = new DataTable();
                this.AddColumn("Index");
                this.AddColumn("InvoiceNo");
                this.AddColumn("State");
                this.AddColumn("OriginalAndCopy");
                this.AddColumn("CompCode");
                this.AddColumn("CompName");
                this.AddColumn("CoID");
                table.Rows.Clear();
                dataGridView.DataSource = table;
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加行
        /// </summary>
        /// <param name="rowItems"></param>
        public void AddRow(string index, string invoceNo, string state, string OriginalAndCopy, string ccpitCode, string CompName, string CoID)
        {
            try
            {
                // Positions 0 to 5 follow the AddColumn order in LoadGrid (Index, InvoiceNo,
                // State, OriginalAndCopy, CompCode, CompName); CoID is set by name.
                DataRow NewRow = table.NewRow();
                NewRow[0] = index;
                NewRow[1] = invoceNo;
                NewRow[2] = state;
                NewRow[3] = OriginalAndCopy;
                NewRow[4] = ccpitCode;
                NewRow[5] = CompName;
                NewRow["CoID"] = CoID;
                // With the CoID primary key in place, a duplicate CoID makes Add throw; the catch
                // logs it and the row is not added.
                table.Rows.Add(NewRow);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// 建列
        /// </summary>
        /// <param name="columnName"></param>
        public void AddColumn(string columnName)
        {
            try
            {
                // Every column is a string, so counts and states are stored as text. Adding a name
                // that already exists throws and is only logged.
                DataColumn column = new DataColumn(columnName, typeof(string));
                table.Columns.Add(column);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        #endregion

        #region 按钮操作
        /// <summary>
        /// 取消继续打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                int Count = dataGridView.SelectedRows.Count;
                if (Count == 0)
                {
                    MessageBox.Show("请先选择一张单据，再执行此操作！", "系统提示");
                    return;
                }
                Bill BILL = null;
                // The selected row's hidden No cell is the key into Program.PrintFilePool. If the
                // pool has no such key, the click does nothing.
                int index = int.Parse(dataGridView.SelectedRows[Count - 1].Cells["No"].Value.ToString());
                if (Program.PrintFilePool.ContainsKey(index))
                {
                    BillPoolItem BPI = Program.PrintFilePool[index];
                    BILL = BPI.BILL;
                    // A bill already pushed to the printer cannot be withdrawn.
                    if (BPI.BILL.IsPushToPrinter == "true")
                    {
                        MessageBox.Show("此单据正在打印不可取消！", "系统提示");
                        return;
                    }
                    // The bill is flagged as stopped before the confirmation dialog and set back
                    // to "false" if the user answers No.
                    BPI.BILL.IsStop = "true";
                    if (MessageBox.Show("你确认取消打印此单据，并从列表中删除吗？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // On Yes the bill is taken out of every structure that holds it: its grid
                        // row, the composite pool by SerialNo, the push pool and PDF store by
                        // Zform_Id, and the file pool by CoID. Then its merged PDF is deleted and
                        // it is flagged as deleted.
                        dataGridView.Rows.Remove(Program.PrintFilePool[index].DGVR);
                        if (Program.CompositePool.ContainsKey(int.Parse(BILL.SerialNo))) Program.CompositePool.Remove(int.Parse(BILL.SerialNo));
                        Program.BillPushPool.Remove(BILL.Zform_Id);
                        Program.RemovePDFFile(BILL.Zform_Id);
                        Program.PrintFilePool.RemoveByCOID(BILL.CoID);
                        if (!String.IsNullOrEmpty(BILL.MergePDFFile) && File.Exists(BILL.MergePDFFile))
                        {
                            File.Delete(BILL.MergePDFFile);
                        }
                        BILL.IsDeleted = "true";
                        // Recounted after the pool removal, so the label shows the remaining
                        // bills.
                        Program.PrintCount = Program.PrintFilePool.Count;
                        this.Invoke(new MethodInvoker(//Lambda表达式实现
                        () =>
                        {
                            Program.printMsgForm.stPrintQty.Text = "当前打印数量为: " + Program.PrintCount.ToString() + " 个";
                        }
                        ));
                        // The push counter is lowered for the withdrawn bill before PrintStart is
                        // queued again to carry on with the rest.
                        Program.PushCount--;
                        ThreadPool.QueueUserWorkItem(Program.PrintStart);
                    }
                    else
                    {
                        BILL.IsStop = "false";
                    }
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("取消打印出错：" + ex.Message);
            }
        }

        /// <summary>
        /// 重试打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TSB_Retry_Click(object sender, EventArgs e)
        {
            int Count = dataGridView.SelectedRows.Count;
            if (Count == 0)
            {
                MessageBox.Show("请先选择一张单据，再执行此操作！", "系统提示");
                return;
            }
            int index = int.Parse(dataGridView.SelectedRows[Count - 1].Cells["No"].Value.ToString());
            if (Program.PrintFilePool.ContainsKey(index))
            {
                BillPoolItem BPI = Program.PrintFilePool[index];
                // A failed bill gets its error count reset to 0. For any other state the global
                // push counter is reset to 0. Both paths disable the button until a row click
                // enables it again.
                switch (BPI.BILL.State)
                {
                    case "StateFail":
                        TSB_Retry.Enabled = false;
                        BPI.ErrorTally = 0;
                        break;
                    default:
                        Program.PushCount = 0;
                        Program.printMsgForm.TSB_Retry.Enabled = false;
                        break;
                }
            }
        }

        private void PrintMessageForm_Shown(object sender, EventArgs e)
        {
            try
            {
                // SetPrinter loads PS.xml and sets Program's printer name and driver, or shows the
                // printer dialog when none is set; its result becomes this form's DialogResult.
                this.DialogResult = SetPrinter();
                // Only when the ECO driver name contains C1810 is the Samsung driver check run. If
                // that check fails, Shown returns early, so the title, handle file, tree nodes and
                // BGS copy below are all skipped.
                if (Program.printMsgForm.XN_ECO.Attributes["PD"].Value.ToString().Contains("C1810"))
                {
                    try
                    {
                        bool IsContains = CCheckPrinter.CheckSamungC1810();
                        if (!IsContains)
                        {
                            MsgBoxEx msgbox = new MsgBoxEx();
                            MsgBoxEx.ShowDialog("SamsungDriveErr", msgbox);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("操作发生异常:" + ex.Message);
                        // An error during the Samsung check ends the application.
                        Application.Exit();
                    }
                }
            }
            catch { }
            this.Text = string.Format("eCO打印 V{0}", Program.AssemblyVersion);
            string NowPritnerDiverName;
            // In PDFC mode the ECO printer name from PS.xml is used for the name checks below;
            // otherwise the driver name of the current Windows default printer is looked up.
            switch (Program.PrintEngine)
            {
                case "PDFC":
                    NowPritnerDiverName = Program.printMsgForm.XN_ECO.Attributes["PN"].Value;
                    break;
                default:
                    NowPritnerDiverName = PrinterAPI.GetPrinterDriverName(new PrintDocument().PrinterSettings.PrinterName);
                    break;
            }
            try
            {
                printerStatusTimer.CheckPrinterStatus();

                #region 设置主界面Handle
                
                XmlDocument XDOC_ECOFRM = new XmlDocument();
                // Records this window's handle in CONFIG\ECOFRM.xml. FormClosed writes 0 there.
                XDOC_ECOFRM.LoadXml(string.Format("<ECOFRM><MainFrmHwand>{0}</MainFrmHwand></ECOFRM>", this.Handle.ToString()));
                XDOC_ECOFRM.Save(Application.StartupPath + "\\CONFIG\\ECOFRM.xml");
                #endregion


                #region 往忽略的打印车加入第一级树
                #region 创建忽略打印的第一级树节点
                TreeNode mti = new TreeNode("忽略的打印");
                // The node is registered under its bare text before the " [0]" count is appended,
                // so dictionary lookups use the name without the count. Dictionary.Add throws if
                // the name is already registered, which the outer catch logs and which skips the
                // rest of this block.
                Program.DictCOTreeNode_CMP.Add(mti.Text, mti);
                mti.Text += string.Format(" [{0}]", mti.Nodes.Count.ToString());
                Program.printMsgForm.TV_Complete.Nodes.Add(mti);
                #endregion
                #endregion 

                TreeNode delt = new TreeNode("合成异常");
                Program.DictCOTreeNode_CMP.Add(delt.Text, delt);
                delt.Text += string.Format(" [{0}]", delt.Nodes.Count.ToString());
                Program.printMsgForm.TV_Complete.Nodes.Add(delt);
                #region Print file load
                #region 初始化报关书的ICC文件
                try
                {
                    // BGICC.xml is looked up relative to the current working directory, not
                    // Application.StartupPath; without it, no BGS file is copied.
                    if (File.Exists("BGICC.xml"))
                    {
                        string BGICCDEVICE = "ORIGINAL_BG";
                        // For these printer names the BGS file to use comes from Program.BGICC.
                        // For every other printer, BGICCDEVICE keeps its initial "ORIGINAL_BG".
                        if (NowPritnerDiverName == "HP LaserJet 200 color M251 PCL 6"  ||
                            NowPritnerDiverName.Contains("color M251") ||
                            NowPritnerDiverName.Contains("HP Color LaserJet Pro M252") ||
                            NowPritnerDiverName.Contains("LaserJet Pro M252") ||
                            NowPritnerDiverName.Contains("Samsung C1810") ||
                            NowPritnerDiverName.Contains("M553")
                            ) 
                        {                            
                            XmlDocument bgicc = new XmlDocument();
                            // Loading makes a malformed BGICC.xml throw here; the catch below logs
                            // it and nothing is copied.
                            bgicc.Load("BGICC.xml");
                            BGICCDEVICE = Program.BGICC;
                            // When Program.BGICC is "Disabled", the file is picked from the driver
                            // name instead: C1810, then M553, otherwise ORIGINAL_BG.
                            if (BGICCDEVICE == "Disabled")
                            {
                                if (NowPritnerDiverName.Contains("C1810"))
                                {
                                    BGICCDEVICE = "C1810";
                                    if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                    {
                                        // Every branch copies BGS\<name>.pdf over
                                        // CryptoPDF2\ORIGINAL_BG.pdf, with overwrite on. If the
                                        // source file is missing, any earlier copy stays in place.
                                        File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                    }
                                }
                                else if (NowPritnerDiverName.Contains("M553"))
                                {
                                    BGICCDEVICE = "M553";
                                    if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                    {
                                        File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                    }
                                }
                                else
                                {
                                    BGICCDEVICE = "ORIGINAL_BG";
                                    if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                    {
                                        File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                    }
                                }
                            }
                            else
                            {
                                if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                {
                                    File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                }
                            }
                        }
                        else
                        {
                            if (BGICCDEVICE == "Disabled")
                            {
                                BGICCDEVICE = "ORIGINAL_BG";
                                if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                    {
                                        File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                    }
                            }
                            else
                            {
                                if (File.Exists(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE)))
                                {
                                    File.Copy(Application.StartupPath + string.Format("\\BGS\\{0}.pdf", BGICCDEVICE), SystemVar.TempPath + "CryptoPDF2\\" + "ORIGINAL_BG.pdf", true);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("BGICC Err:" + ex.Message + "\r\n" + ex.StackTrace);
                }
                #endregion
                #endregion 
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 现代办公PDF接口方式
        /// </summary>
        /// <param name="result"></param>
        public void Simplicity(IAsyncResult result)
        {
            #region 使用现代办公PDF接口方式打印
            // Meant as the callback of a CompletePrintDelegate BeginInvoke. EndInvoke collects the
            // result and out value and completes the async call; after that, the file named by
            // AsyncState is deleted.
            AsyncResult ar = (AsyncResult)result;
            CompletePrintDelegate cpd = (CompletePrintDelegate)ar.AsyncDelegate;
            object r1;
            bool printResult = cpd.EndInvoke(out r1, ar);
            #region 删除参与打印的签名文件
            try
            {
                if (File.Exists(result.AsyncState as String))
                {
                    File.Delete(result.AsyncState as String);
                    LogOperate.WriteDebug("Delete PDF:" + result.AsyncState + ".");
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("删除PDF文件出错:" + ex.Message);
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// 加载原始数据至GirdView
        /// </summary>
        private void LoadGrid()
        {
            try
            {
                table = new DataTable();
                this.AddColumn("Index");
                this.AddColumn("InvoiceNo");
                this.AddColumn("State");
                this.AddColumn("OriginalAndCopy");
                this.AddColumn("CompCode");
                this.AddColumn("CompName");
                this.AddColumn("CoID");
                DataColumn[] keyCols = { table.Columns["CoID"] };
                // The CoID key is what lets Rows.Find in AddRow, UpdateState and DeleteRow locate
                // a bill's row, and what rejects duplicates.
                table.PrimaryKey = keyCols; // 添加主键               
                // The DataSource is bound while AutoGenerateColumns is still at its default, so
                // the grid adds columns for the fields that the designer columns do not bind
                // (Index and CoID). The lines below hide them by name.
                dataGridView.DataSource = table;
                dataGridView.AutoGenerateColumns = false;
                dataGridView.AutoSize = false;
                dataGridView.Columns["Index"].Visible = false;
                dataGridView.Columns["CoID"].Visible = false;
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion

        private void PrintMessageForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                XmlDocument XDOC_ECOFRM = new XmlDocument();
                // Writes 0 as the handle so the file no longer points at a closed window.
                XDOC_ECOFRM.LoadXml(string.Format("<ECOFRM><MainFrmHwand>{0}</MainFrmHwand></ECOFRM>", 0));
                XDOC_ECOFRM.Save(Application.StartupPath + "\\CONFIG\\ECOFRM.xml");
                DoDeleteTmpXML();
                DeleteMergeFile();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        private void DeleteMergeFile()
        {
            try
            {
                // DirectoryInfo.Delete without recursion only succeeds on an empty folder, which
                // is then recreated. If the folder holds files, it throws and the fallback deletes
                // just the *.pdf files inside it.
                DirectoryInfo start = new DirectoryInfo(Program.MergePDFPath);
                start.Delete();
                SystemVar.CreateDir(Program.MergePDFPath);
            }
            catch
            {
                try
                {
                    string[] files = Directory.GetFiles(Program.MergePDFPath, "*.pdf");
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
                catch { }
            }
        }

        private void DoDeleteTmpXML()
        {
            try
            {
                // The file list is taken before the XML files are deleted. File.Delete does not
                // throw for a file that is already gone, so files matching several rules are safe
                // to delete twice.
                List<FileInfo> startFileList = FileOperate.GetFilesInDirectory(SystemVar.TempPath);
                string[] XMLFiles = Directory.GetFiles(SystemVar.TempPath,"*.xml");
                foreach (var FILE in XMLFiles)
                {
                    File.Delete(FILE);
                }
                foreach (FileInfo item in startFileList)
                {
                    // Besides every *.xml file, any listed file whose full path contains "EcoId"
                    // or "temp_bp" is removed.
                    if (item.FullName.IndexOf("EcoId") > -1)
                    {
                        File.Delete(item.FullName);
                    }
                    if (item.FullName.IndexOf("temp_bp") > -1)
                    {
                        File.Delete(item.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("DoDeleteTmpXML, ERROR:" + ex.Message);
            }
        }

        private DialogResult SetPrinter()
        {
            try
            {
                // Template written when PS.xml is missing, malformed, or lacks any of the Default,
                // CO or ECO nodes; every PN and PD in it is empty.
                StringBuilder XmlData = new StringBuilder();
                XmlData.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                XmlData.AppendLine("<PSConfig>");
                XmlData.AppendLine("  <Default PN=\"\" PD=\"\" />");
                XmlData.AppendLine("  <CO PN=\"\" PD=\"\" />");
                XmlData.AppendLine("  <ECO PN=\"\" PD=\"\" />");
                XmlData.AppendLine("</PSConfig>");
                PSFile = Application.StartupPath + "\\PS.xml";
                if (File.Exists(PSFile))
                {
                    try
                    {
                        XDOC.Load(PSFile);
                        if (XDOC.SelectSingleNode("/PSConfig/Default") == null 
                            || XDOC.SelectSingleNode("/PSConfig/CO") == null 
                            || XDOC.SelectSingleNode("/PSConfig/ECO") == null)
                        {
                            // A file that parses but lacks a node is treated like bad XML, so the
                            // catch below overwrites it with the template.
                            throw new XmlException();
                        }
                    }
                    catch (XmlException)
                    {
                        XDOC.LoadXml(XmlData.ToString());
                        XDOC.Save(PSFile);
                    }
                }
                else
                {
                    XDOC.LoadXml(XmlData.ToString());
                    XDOC.Save(PSFile);
                }
                XN_Default = XDOC.SelectSingleNode("/PSConfig/Default");
                XN_CO = XDOC.SelectSingleNode("/PSConfig/CO");
                XN_ECO = XDOC.SelectSingleNode("/PSConfig/ECO");
            }
            catch (Exception ex)
            {
                
            }
            try 
            {
                if (String.IsNullOrEmpty(XN_ECO.Attributes["PN"].Value))
                {
                    // An empty ECO printer name means no printer has been chosen yet, so the
                    // selection dialog is shown and its result returned.
                    return DoSelectPrinter();
                }
                else
                {
                    Program.eCOPrinterName = XN_ECO.Attributes["PN"].Value.ToString();
                    Program.eCOPrinterDrive = XN_ECO.Attributes["PD"].Value.ToString();
                    LogOperate.WriteLog("打印机驱动：" + Program.eCOPrinterDrive);
                    if (Program.PrintEngine != "PDFC")
                    {
                        // Makes the ECO printer the Windows default, which the Adobe engine prints
                        // to.
                        SetDefaultPrinter(XN_ECO.Attributes["PN"].Value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // OK is returned when a printer was already configured, and also when an error above
            // was swallowed.
            return DialogResult.OK;
        }
        #region 窗口关闭
        private void PrintMessageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // With bills still listed, closing asks for confirmation and any answer but Yes
                // cancels it.
                if (Program.printMsgForm.dataGridView.Rows.Count > 0)
                {
                    string str = "有文件正在打印，退出会导致单据打印异常！你真的要退出吗？";
                    if (MessageBox.Show(str, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information) !=
                        DialogResult.Yes)
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    try
                    {
                        if (Program.PrintEngine != "PDFC")
                        {
                            // The Windows default printer is put back to the PS.xml Default
                            // printer only on the empty-grid path, and not in PDFC mode.
                            SetDefaultPrinter(XN_Default.Attributes["PN"].Value.ToString());
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion
        #region 窗口功能按钮
        private void btnStop_Click(object sender, EventArgs e)
        {
            // Only sets the shared static flag; this form does not act on it itself.
            PausePrint = true;
        }
        private void btnContinue_Click(object sender, EventArgs e)
        {
            PausePrint = false;
        }
        #endregion
        #region 菜单
        private void oPENECOFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Process pro = new Process();
                // Starting a folder path through the shell opens it in a file browser window.
                pro.StartInfo = new ProcessStartInfo(SystemVar.TempPath);
                pro.Start();
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion

        #region 重新下载选中文件
        public void DownloadChange(String m_FileName, int m_Percentage)
        {
            try
            {
                // -1 means a plain status message: the percentage label is hidden and the text is
                // shown in full.
                if (m_Percentage == -1)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        TSSL_DownloadPercentage.Visible = false;
                        TSSL_FileName.Text = m_FileName;
                    }));
                    return;
                }
                this.Invoke(new MethodInvoker(() =>
                {
                    TSSL_DownloadPercentage.Text = m_Percentage + " %";
                    // Names longer than 21 characters are cut: a 30-character name shows its first
                    // 21 characters followed by "...".
                    TSSL_FileName.Text = m_FileName.Length > 21 ? m_FileName.Substring(0, 21) + "..." : m_FileName;
                }));
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        public void DownloadFail(String m_FileName, int m_Retry)
        {
            try
            {
                // Keeps the part after the last '/' up to its first dot: "a/b/ABC.pdf" becomes
                // "ABC".
                String _FileName = m_FileName.Substring(m_FileName.LastIndexOf("/") + 1).Split('.')[0];
                // A name that is already listed makes Add throw, so duplicates are logged and not
                // added to the checked list again.
                DictDamagedFiles.Add(_FileName, m_FileName);
                // Items are added already checked, so re-download picks up every failed file
                // unless the user unticks it.
                CLB_DownloadFail.Items.Add(_FileName, true);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion

        private void TSSL_FileName_TextChanged(object sender, EventArgs e)
        {

        }

        private void toolStrip_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // A right-button double-click on the tool strip opens the same temp folder as
                    // the menu item.
                    oPENECOFileToolStripMenuItem_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            // Expands the lower split panel holding the failed-download list and its buttons, 150
            // pixels from the top.
            SplitContainer.IsSplitterFixed = false;
            SplitContainer.Panel2Collapsed = false;
            SplitContainer.SplitterDistance = 150;
        }

        private void TSB_ReDownloadSelected_Click(object sender, EventArgs e)
        {
            try
            {
                // The selection is rebuilt on each click from the checked items; each item text is
                // a key into DictDamagedFiles.
                DictDamagedFilesSelected.Clear();

                if (CLB_DownloadFail.CheckedItems.Count > 0)
                {
                    foreach (var item in CLB_DownloadFail.CheckedItems)
                    {
                        DictDamagedFilesSelected.Add(item.ToString(), DictDamagedFiles[item.ToString()]);
                    }
                    DictEnumerator = DictDamagedFilesSelected.GetEnumerator();
                    DictDamagedFiles.Clear();
                    // Moves onto the first selected entry; there is at least one, because the
                    // checked count is above zero.
                    MoveDictEnumerator();
                    string pdfPath = string.Format("{0}{1}.pdf", SystemVar.TempPath + "CryptoPDF2\\", DictEnumerator.Current.Key);
                    // The arguments run before the call, so the synchronous DownloadData finishes
                    // and measures the full file length before the async download starts. The
                    // completion handler later compares the saved file's size with that length.
                    WC.DownloadFileAsync(new Uri(DictEnumerator.Current.Value), pdfPath,
                        new DownloadPdfAction.DownloadFileInfo(DictEnumerator.Current.Key,
                        pdfPath,
                        WC.DownloadData(new Uri(DictEnumerator.Current.Value)).Length));
                }
                else
                {
                    MessageBox.Show("未选中任何文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        private bool MoveDictEnumerator()
        {
            // Copies the struct enumerator out of the property, advances the copy and stores it
            // back. Calling MoveNext on the property itself would only move a temporary copy.
            Dictionary<String, String>.Enumerator en = DictEnumerator;
            bool moved = en.MoveNext();
            DictEnumerator = en;
            return moved;
        }
        void WC_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // UserState is the DownloadFileInfo passed to DownloadFileAsync, which supplies the
            // name shown with the percentage.
            DownloadChange((e.UserState as DownloadPdfAction.DownloadFileInfo).FileName, e.ProgressPercentage);
        }
        void WC_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A saved file shorter than the measured length counts as damaged. If the download
                // left no file, reading its length throws, and the catch logs it and ends the
                // chain.
                if (new FileInfo((e.UserState as DownloadPdfAction.DownloadFileInfo).FilePath).Length < (e.UserState as DownloadPdfAction.DownloadFileInfo).FileSize)
                {
                    // The same entry is fetched again while the enumerator stays in place. Retry
                    // goes 1, 2, 3, so a file gets four attempts in all before being passed to
                    // DownloadFail.
                    if (Retry < 3)
                    {
                        Retry += 1;
                        DownloadChange(string.Format("文件损坏,重试下载({0})", Retry), 0);
                        string pdfPath = string.Format("{0}{1}.pdf", SystemVar.TempPath + "CryptoPDF2\\", DictEnumerator.Current.Key);
                        WC.DownloadFileAsync(new Uri(DictEnumerator.Current.Value), pdfPath,
                        new DownloadPdfAction.DownloadFileInfo(DictEnumerator.Current.Key,
                        pdfPath,
                        WC.DownloadData(new Uri(DictEnumerator.Current.Value)).Length));
                        // Returns without advancing; this handler runs again when the retry
                        // finishes.
                        return;
                    }
                    DownloadFail(DictEnumerator.Current.Value, Retry);
                }
                else
                {
                    DownloadChange((e.UserState as DownloadPdfAction.DownloadFileInfo).FileName, 100);
                }
                // Runs after a good file or a given-up file, so each file starts with a fresh
                // retry count.
                Retry = 0;
                // Each completion starts the next selected file; the chain stops when the
                // enumerator has no more entries.
                if (MoveDictEnumerator())
                {
                    string pdfPath = string.Format("{0}{1}.pdf", SystemVar.TempPath + "CryptoPDF2\\", DictEnumerator.Current.Key);
                    WC.DownloadFileAsync(new Uri(DictEnumerator.Current.Value), pdfPath,
                        new DownloadPdfAction.DownloadFileInfo(DictEnumerator.Current.Key,
                        pdfPath,
                        WC.DownloadData(new Uri(DictEnumerator.Current.Value)).Length));
                }
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {

        }

        private void toolStripButton1_Click_1(object sender, EventArgs e)
        {
            // Switches the window between 636 and 900 pixels wide; any width of 700 or more
            // shrinks it. The extra width shows the completed-print tree beside the fixed-width
            // grid.
            this.Width = this.Width >= 700 ? 636 : 900;
        }

        private void 选择打印模式ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts PrintConfig.exe from the application folder as a separate process and does
            // not wait for it.
            Process.Start(Application.StartupPath+"\\PrintConfig.exe");
        }

        private void viewATSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TSL_ATS.Visible = !TSL_ATS.Visible;
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Reads the same hidden No key as the button handlers to find the clicked bill in the
            // file pool.
            int index = int.Parse(dataGridView.Rows[e.RowIndex].Cells["No"].Value.ToString());
            if (Program.PrintFilePool.ContainsKey(index))
            {
                BillPoolItem BPI = Program.PrintFilePool[index];
                // Retry becomes available for a failed bill or one with five or more recorded
                // errors; any other row click disables it.
                if (BPI.BILL.State == "StateFail" || BPI.ErrorTally >= 5)
                {
                    TSB_Retry.Enabled = true;
                }
                else
                {
                    TSB_Retry.Enabled = false;
                }
            }
        }

        private void toolStrip_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;

                // The vertical gradient is sized to the tool strip's own rectangle. Filling the
                // form's rectangle through this Graphics is clipped to the strip, so it paints the
                // whole strip background.
                LinearGradientBrush lgb = new LinearGradientBrush(toolStrip.ClientRectangle, Color.FromArgb(240, 138, 140), Color.FromArgb(233, 101, 124), LinearGradientMode.Vertical);
                g.FillRectangle(lgb, this.ClientRectangle);
            }
            catch
            {
                //LinearGradientBrush是具有渐变背景的类。
                //界面的四个参数依次是矩形区域，开始颜色，结束颜色，渐变方式。
                //渐变方式可以为LinearGradientMode.Horizontal -水平渐变，
                //LinearGradientMode.Vertical - 垂直渐变和LinearGradientMode.ForwardDiagonal-向前的对角线渐变等等。
            }
        }
    }
}
