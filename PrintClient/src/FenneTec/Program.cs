using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using FenneTec.Actions;
using FenneTec.Converters;
using FenneTec.Entities;
using MivaTix.Print.Services;

namespace FenneTec
{
    /// <summary>
    /// The eCO print program: it queues the bills listed in %TEMP%\eCOPrint\EcoId&lt;yyyyMMdd&gt;.xml and prints
    /// them one after the other, off the window's thread: printer check, print authorisation (DoAnti),
    /// download of the components, merge and print on the eCO printer.
    /// </summary>
    public class Program
    {
        private static readonly object _queueLock = new object();
        private static readonly HashSet<string> _loadedFiles = new HashSet<string>();
        private static readonly Dictionary<string, string[]> _billFiles = new Dictionary<string, string[]>();
        private static int _lastIndex;
        private static bool _printing;

        public static PrintMessageForm printMsgForm;

        /// <summary>
        /// The window's thread, to which the queue's changes are sent
        /// </summary>
        public static SynchronizationContext context;

        /// <summary>
        /// PDFC (PDFKit.NET), Adobe (Adobe Reader): from PrintEngine.xml beside the program, PDFC by default
        /// </summary>
        public static string PrintEngine = "PDFC";

        public static string eCOPrinterName = "";
        public static string eCOPrinterDrive = "";

        /// <summary>
        /// The bill being printed
        /// </summary>
        public static BillPoolItem CurBill;

        /// <summary>
        /// The queue, by row number
        /// </summary>
        public static BillPool PrintFilePool = new BillPool();

        /// <summary>
        /// Merged bills, by serial number
        /// </summary>
        public static Dictionary<int, BillPush> CompositePool = new Dictionary<int, BillPush>();

        /// <summary>
        /// Merged bills waiting for the printer, by Zform_Id
        /// </summary>
        public static Dictionary<string, BillPush> BillPushPool = new Dictionary<string, BillPush>();

        public static Dictionary<string, TreeNode> DictCOTreeNode_CMP = new Dictionary<string, TreeNode>();

        public static int PrintCount = 0;

        /// <summary>
        /// Bills sent to the printer
        /// </summary>
        public static int PushCount = 0;

        public static string MergePDFPath
        {
            get { return SystemVar.TempPath + "MergePDF\\"; }
        }

        public static string OSVersion
        {
            get { return "_" + Environment.OSVersion.Platform + Environment.OSVersion.Version.ToString(2); }
        }

        public static string AssemblyVersion
        {
            get { return typeof(Program).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The colour profile of the stamp backgrounds (setting BGICC)
        /// </summary>
        public static string BGICC
        {
            get { return ConfigurationManager.AppSettings["BGICC"] ?? "Disabled"; }
        }

        /// <summary>
        /// eCO print: arguments (print signature, engine, CoID) as the zForm client passes them
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ServiceStandIn.StartFromSettings();
            LogOperate.WriteLog("eCO打印启动:" + string.Join(" ", args));
            string engineFile = Application.StartupPath + "\\PrintEngine.xml";
            if (File.Exists(engineFile))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(engineFile);
                XmlNode node = xdoc.SelectSingleNode("//PrintEngine");
                if (node != null && node.InnerText.Trim().Length > 0)
                {
                    PrintEngine = node.InnerText.Trim();
                }
            }
            SystemVar.CreateDir(MergePDFPath);
            printMsgForm = new PrintMessageForm();
            context = new WindowsFormsSynchronizationContext();
            printMsgForm.Shown += (sender, e) => new Thread(CheckBills) { IsBackground = true, Name = "CheckBills" }.Start();
            Application.Run(printMsgForm);
        }

        /// <summary>
        /// Reads the list of the day's bills again and again, queues the new ones and starts printing
        /// </summary>
        private static void CheckBills()
        {
            int period = int.Parse(ConfigurationManager.AppSettings["CheckPeriod"]);
            while (true)
            {
                try
                {
                    if (LoadBills() > 0)
                    {
                        ThreadPool.QueueUserWorkItem(PrintStart);
                    }
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("CheckBills:" + ex.Message);
                }
                Thread.Sleep(period);
            }
        }

        private static int LoadBills()
        {
            string listFile = SystemVar.TempPath + "EcoId" + DateTime.Now.ToString("yyyyMMdd") + ".xml";
            if (!File.Exists(listFile))
            {
                return 0;
            }
            EcoDoc ecoDoc = new EcoDocConverter().Deserialize(File.ReadAllBytes(listFile));
            int added = 0;
            foreach (EcoItem item in ecoDoc.EcoList)
            {
                if (item.IsPrinted || _loadedFiles.Contains(item.Path) || !File.Exists(item.Path))
                {
                    continue;
                }
                object billDocXml;
                new CheckBillDocXmlAction().Execute(File.ReadAllText(item.Path, Encoding.UTF8), out billDocXml);
                BillDoc billDoc;
                try
                {
                    billDoc = (BillDoc)new XmlSerializer(typeof(BillDoc)).Deserialize(new StringReader(billDocXml.ToString()));
                }
                catch (Exception ex)
                {
                    LogOperate.WriteLog("LoadBills " + item.Path + ":" + ex.Message);
                    continue;
                }
                _loadedFiles.Add(item.Path);
                foreach (Bill bill in billDoc.BillList)
                {
                    BillPoolItem poolItem = new BillPoolItem(bill, null);
                    lock (_queueLock)
                    {
                        PrintFilePool.Add(++_lastIndex, poolItem);
                        PrintCount = PrintFilePool.Count;
                    }
                    context.Send(printMsgForm.AddRow, bill);
                    added++;
                }
            }
            context.Send(state => printMsgForm.stPrintQty.Text = "当前打印数量为: " + PrintCount + " 个", null);
            return added;
        }

        /// <summary>
        /// Prints the queued bills that wait, one at a time
        /// </summary>
        public static void PrintStart(object state)
        {
            lock (_queueLock)
            {
                if (_printing)
                {
                    return;
                }
                _printing = true;
            }
            try
            {
                while (true)
                {
                    BillPoolItem next = null;
                    lock (_queueLock)
                    {
                        foreach (BillPoolItem item in PrintFilePool.Values)
                        {
                            if (item.BILL.State == "等待下载" && item.BILL.IsStop != "true")
                            {
                                next = item;
                                break;
                            }
                        }
                        if (next == null)
                        {
                            _printing = false;
                            return;
                        }
                    }
                    while (PrintMessageForm.PausePrint)
                    {
                        Thread.Sleep(500);
                    }
                    PrintBill(next);
                }
            }
            catch
            {
                lock (_queueLock)
                {
                    _printing = false;
                }
                throw;
            }
        }

        private static void PrintBill(BillPoolItem item)
        {
            CurBill = item;
            Bill bill = item.BILL;
            try
            {
                UpdateState("检测打印机", item);
                object printerModel;
                if (!new CheckPrinterAction().Execute(bill.PrinterCheckUrl, out printerModel))
                {
                    Fail(item, "打印机不符合要求");
                    return;
                }

                UpdateState("获取打印授权", item);
                object anti;
                if (!new GetAntiAction { PrinterModel = printerModel.ToString() }.Execute(item, out anti))
                {
                    bill.IsPrintAuthError = "true";
                    Fail(item, "打印授权失败");
                    return;
                }

                UpdateState("下载文件", item);
                DownloadPdfAction download = new DownloadPdfAction();
                download.EventHandler_Download += printMsgForm.DownloadChange;
                download.EventHandler_DownloadFail += printMsgForm.DownloadFail;
                object downloaded;
                if (!download.Execute(anti, out downloaded))
                {
                    Fail(item, bill.State);
                    return;
                }
                Anti files = (Anti)downloaded;
                _billFiles[bill.Zform_Id] = new[] { files.Ftp.AntiPdf, files.QrCode.FilePath, files.QrCodeSecond.FilePath };

                UpdateState("合成文件", item);
                PMConfigs rule = MergeRule((Anti)downloaded, bill);
                BeldevoMergeAction merge = new BeldevoMergeAction { EcoCopyCount = Math.Max(2, int.Parse(bill.eCOCopyCount)) };
                object errMsg;
                string password;
                if (!merge.Execute(rule, out errMsg, out password))
                {
                    LogOperate.WriteLog("合成失败:" + errMsg);
                    context.Send(state => DictCOTreeNode_CMP["合成异常"].Nodes.Add(bill.InvoiceNo), null);
                    Fail(item, "合成失败");
                    return;
                }
                bill.MergePDFFile = rule.Output.Name;
                BillPush push = new BillPush(merge.MergeFilePageCount.ToString(), bill.eCOOriginalCount, bill.eCOCopyCount, rule.Output.Name, rule, (Anti)downloaded);
                BillPushPool[bill.Zform_Id] = push;
                CompositePool[int.Parse(bill.SerialNo)] = push;

                UpdateState("正在打印", item);
                bill.IsPushToPrinter = "true";
                printMsgForm.PrintInvoke(new string[] { push.totalPageCount, bill.eCOOriginalCount, bill.eCOCopyCount, bill.MergePDFFile, bill.InvoiceNo, bill.SubTypeCode, bill.CcpitCode });
                PushCount++;
                bill.ECOPrintStatus = "1";
                UpdateState("打印完成", item);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("PrintBill " + bill.InvoiceNo + ":" + ex.Message + "\r\n" + ex.StackTrace);
                Fail(item, "打印出错");
            }
            finally
            {
                BillPushPool.Remove(bill.Zform_Id);
                RemovePDFFile(bill.Zform_Id);
            }
        }

        /// <summary>
        /// The merge rule of a bill: its original pages (original background, content, stamps, QR code) and
        /// two copies (copy background, content, stamps, copy QR code)
        /// </summary>
        private static PMConfigs MergeRule(Anti anti, Bill bill)
        {
            PMConfigs rule = new PMConfigs();
            rule.Output = new Output { Name = MergePDFPath + "ECO" + bill.CoID + "_" + bill.Zform_Id.PadLeft(6, '0') + ".pdf" };
            if (File.Exists(rule.Output.Name))
            {
                File.Delete(rule.Output.Name);
            }
            iTextSharp.text.pdf.PdfReader contentReader = new iTextSharp.text.pdf.PdfReader(anti.Ftp.AntiPdf, Encoding.ASCII.GetBytes("PDF_PASSWORD_PLACEHOLDER"));
            int contentPages;
            try
            {
                contentPages = contentReader.NumberOfPages;
            }
            finally
            {
                contentReader.Close();
            }
            for (int set = 0; set < 3; set++)
            {
                for (int page = 1; page <= contentPages; page++)
                {
                    OutputPage outputPage = new OutputPage { index = rule.PageList.Count + 1 };
                    outputPage.FileList.Add(new PMFile { Name = set == 0 ? anti.BgOriginal.FilePath : anti.BgCopy.FilePath, PageIndex = 1 });
                    outputPage.FileList.Add(new PMFile { Name = anti.Ftp.AntiPdf, PageIndex = page });
                    foreach (BasePdfMessage stamp in new BasePdfMessage[] { anti.Ccpit, anti.CcpitSign, anti.Comp, anti.CompSign, anti.Issu })
                    {
                        if (stamp != null && !string.IsNullOrEmpty(stamp.FilePath) && File.Exists(stamp.FilePath))
                        {
                            outputPage.FileList.Add(new PMFile { Name = stamp.FilePath, PageIndex = 1 });
                        }
                    }
                    outputPage.FileList.Add(new PMFile { Name = set == 0 ? anti.QrCode.FilePath : anti.QrCodeSecond.FilePath, PageIndex = 1 });
                    rule.PageList.Add(outputPage);
                }
            }
            return rule;
        }

        private static void Fail(BillPoolItem item, string state)
        {
            item.BILL.IsError = "true";
            item.ErrorTally++;
            UpdateState("StateFail", item);
            context.Send(s => printMsgForm.UpdateState(item.BILL, state), null);
            LogOperate.WriteLog("单据" + item.BILL.InvoiceNo + "打印失败：" + state);
        }

        /// <summary>
        /// Shows the bill's state in its row
        /// </summary>
        public static void UpdateState(string state, BillPoolItem item)
        {
            item.BILL.State = state;
            context.Send(printMsgForm.UpdateState, item.BILL);
        }

        /// <summary>
        /// Deletes the bill's own downloaded files (content and QR codes)
        /// </summary>
        public static void RemovePDFFile(string zformId)
        {
            string[] files;
            if (zformId == null || !_billFiles.TryGetValue(zformId, out files))
            {
                return;
            }
            _billFiles.Remove(zformId);
            foreach (string file in files)
            {
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
    }

    /// <summary>
    /// The print queue, by row number
    /// </summary>
    public class BillPool : Dictionary<int, BillPoolItem>
    {
        public void RemoveByCOID(string coID)
        {
            foreach (KeyValuePair<int, BillPoolItem> item in new List<KeyValuePair<int, BillPoolItem>>(this))
            {
                if (item.Value.BILL.CoID == coID)
                {
                    Remove(item.Key);
                }
            }
        }
    }
}
