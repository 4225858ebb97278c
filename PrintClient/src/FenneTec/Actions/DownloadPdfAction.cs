/*
 * Downloads the files listed in an Anti job over HTTP from the job's FtpHost into a local temp
 * folder, replacing each entry's remote path with its local path. Execute handles the Ftp entry
 * first because it sets the host url that every later download uses, then walks the other entries
 * in a fixed order. A null required entry sets the bill state and stops the run. Each entry goes
 * through a retrying DownloadPdf overload that calls the string overload; that overload starts an
 * asynchronous WebClient download and waits until WC_DownloadFileCompleted sets DownloadComplete.
 * The completion handler compares the file size with the expected length and re-downloads up to
 * three times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenneTec.Interfaces;
using System.IO;
using System.Threading;
using FenneTec.Entities;
using System.Diagnostics;
using FenneTec;
using System.Net; 
using MivaTix.Monitor.GetPCInformation;

namespace FenneTec.Actions
{
    public class DownloadPdfAction : IAction 
    {
       
        /// <summary>
        /// Every file lands directly in this folder, because GetLocalPdfPath keeps only the last
        /// segment of the remote path.
        /// </summary>
        string path = SystemVar.TempPath + "CryptoPDF2\\";
        public delegate void EventHandlerDelegate_Download(string filename,int m_Percentage);
        /// <summary>
        /// Raised with a file name and percentage while downloading, with 100 when a file arrives
        /// at full size, and with a retry message and 0 before a re-download. It is invoked
        /// directly, so a handler must be attached before any download starts.
        /// </summary>
        public event EventHandlerDelegate_Download EventHandler_Download;
        public delegate void EventHandlerDelegate_DownloadFail(string filename,int m_Retry);
        /// <summary>
        /// Raised with the file URL and the retry count once a file is still too short after three
        /// re-downloads.
        /// </summary>
        public event EventHandlerDelegate_DownloadFail EventHandler_DownloadFail;
        /// <summary>
        /// A new client is created for every download attempt.
        /// </summary>
        ExWebClient WC = null;
        /// <summary>
        /// Host set by Execute from a.Ftp.FtpHost. The string DownloadPdf overload has a parameter
        /// of the same name that hides this field, while the completion handler uses this field to
        /// build failure URLs.
        /// </summary>
        string url;
        /// <summary>
        /// Full URL of the latest started download, which the completion handler uses to fetch the
        /// file again.
        /// </summary>
        string currentUrl;
        /// <summary>
        /// Recreated on every download attempt, so it only holds failures recorded since the latest
        /// attempt.
        /// </summary>
        List<string> DamagedFiles = null;//下载损坏的文件
        /// <summary>
        /// Passed as the async user state so the progress and completion handlers receive the file
        /// name, local path and expected byte count.
        /// </summary>
        public class DownloadFileInfo 
        {
            public string FileName { get; set; }
            public string FilePath { get; set; }
            public int FileSize { get; set; }
            public DownloadFileInfo(string m_FileName, string m_FilePath, int m_FileSize)
            {
                FileName = m_FileName;
                FilePath = m_FilePath;
                FileSize = m_FileSize;
            }
        }

        /// <summary>
        /// Counts size-mismatch re-downloads of the current file and is reset to 0 once the handler
        /// accepts the file or gives up on it.
        /// </summary>
        int Retry = 0;

        /// <summary>
        /// Cleared before each download starts and set by the completion handler; the string
        /// DownloadPdf overload waits on it.
        /// </summary>
        public bool DownloadComplete { get; set; }
        /// <summary>
        /// Collects the URL of each entry Execute queues, between a header line and a footer line.
        /// </summary>
        private StringBuilder SBDLFiles { get; set; }
        public DownloadPdfAction()
        {
            SBDLFiles = new StringBuilder();
        }
        /// <summary>
        /// obj must be an Anti; any other type fails the cast and lands in the outer catch. On
        /// success output is the same Anti, with each downloaded entry's FilePath now a local path.
        /// </summary>
        public bool Execute(object obj, out object output)
        {
            try
            {
                Anti a = (Anti)obj;
                LogOperate.WriteLog(a.BgAttach + "|" + a.BgCopy + "|" + a.Ccpit + "|" + a.Coc);
                SBDLFiles.Append("============   待下载的文件      ==============\r\n");

                // A null or empty result from DownloadPdf(Ftp) means all six attempts failed.
                if (a.Ftp != null)
                {
                    url = a.Ftp.FtpHost;
                    LogOperate.WriteLog("anti:" + a.Ftp.AntiPdf);
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Ftp.AntiPdf + "\r\n");
                    try
                    {
                        a.Ftp.AntiPdf = this.DownloadPdf(a.Ftp);
                        if (string.IsNullOrEmpty(a.Ftp.AntiPdf))
                        {
                            Program.CurBill.BILL.State = "内容下载失败(Anti)";
                            output = null;
                            return false;
                        }
                    }
                    catch (WebException)
                    {
                        Program.CurBill.BILL.State = "内容下载失败(Anti)";
                        output = null;
                        return false;
                    }
                }
                else
                {
                    
                    Program.CurBill.BILL.State = "不包含内容(Anti)";
                    output = null;
                    return false;
                }
                // BgAttach, BgCopy, BgOriginal and Cancel are required. When one is null the run
                // stops, but files already downloaded stay on disk.
                if (a.BgAttach != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.BgAttach.FilePath + "\r\n");
                    a.BgAttach.FilePath = this.DownloadPdf(a.BgAttach);
                }
                else
                {
                    Program.CurBill.BILL.State = "BgAttach Lose";
                    output = null;
                    return false;
                }
                if (a.BgCopy != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.BgCopy.FilePath + "\r\n");
                    a.BgCopy.FilePath = this.DownloadPdf(a.BgCopy);
                }
                else
                {
                    Program.CurBill.BILL.State = "BgCopy Lose";
                    output = null;
                    return false;
                }
                if (a.BgOriginal != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.BgOriginal.FilePath + "\r\n");
                    a.BgOriginal.FilePath = this.DownloadPdf(a.BgOriginal);
                }
                else
                {
                    Program.CurBill.BILL.State = "BgOriginal Lose";
                    output = null;
                    return false;
                }
                if (a.Cancel != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Cancel.FilePath + "\r\n");
                    a.Cancel.FilePath = this.DownloadPdf(a.Cancel);
                }
                else
                {
                    Program.CurBill.BILL.State = "Cancel Lose";
                    output = null;
                    return false;
                }
                // Optional entries are skipped when null. A WebException thrown after their
                // retries run out goes to the outer catch.
                if (a.Ccpit != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Ccpit.FilePath + "\r\n");
                    a.Ccpit.FilePath = this.DownloadPdf(a.Ccpit);
                }
                if (a.CcpitSign != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.CcpitSign.FilePath + "\r\n");
                    a.CcpitSign.FilePath = this.DownloadPdf(a.CcpitSign);
                }
                if (a.Coc != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Coc.FilePath + "\r\n");
                    a.Coc.FilePath = this.DownloadPdf(a.Coc);
                }
                if (a.Comp != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Comp.FilePath + "\r\n");
                    a.Comp.FilePath = this.DownloadPdf(a.Comp);
                }
                if (a.CompSign != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.CompSign.FilePath + "\r\n");
                    a.CompSign.FilePath = this.DownloadPdf(a.CompSign);
                }
                if (a.Icc != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Icc.FilePath + "\r\n");
                    a.Icc.FilePath = this.DownloadPdf(a.Icc);
                }

                // QrCode and QrCodeSecond are required, and a failed download of either sets its
                // own state message.
                if (a.QrCode != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.QrCode.FilePath + "\r\n");
                    try
                    {
                        a.QrCode.FilePath = this.DownloadPdf(a.QrCode);
                    }
                    catch (System.Net.WebException)
                    {
                        Program.CurBill.BILL.State = "内容下载失败(QRCode)";
                        output = null;
                        return false;
                    }
                }
                else
                {
                    Program.CurBill.BILL.State = "不包含内容(QrCode)";
                    output = null;
                    return false;
                }
                if (a.QrCodeSecond != null)
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.QrCodeSecond.FilePath + "\r\n");
                    try
                    {
                        a.QrCodeSecond.FilePath = this.DownloadPdf(a.QrCodeSecond);
                    }
                    catch (System.Net.WebException)
                    {
                        Program.CurBill.BILL.State = "内容下载失败(QrCodeSecond)";
                        output = null;
                        return false;
                    }
                }
                else
                {
                    Program.CurBill.BILL.State = "不包含内容(QrCodeSecond)";
                    output = null;
                    return false;
                }
                // An empty path is skipped as well, because GetLocalPdfPath would resolve it to
                // the folder itself and throw InvalidDataException.
                if (a.Issu != null && !string.IsNullOrEmpty(a.Issu.FilePath))
                {
                    SBDLFiles.Append("http:\\\\" + url + "\\" + a.Issu.FilePath + "\r\n");
                    a.Issu.FilePath = this.DownloadPdf(a.Issu);
                }
                SBDLFiles.Append("===============================================================");
                output = a;
                return true;
            }
            catch (Exception ex)
            {
                // Sets IsError but leaves State unchanged.
                LogOperate.WriteLog("下载文件出错，" + ex.Message);
                output = null;
                Program.CurBill.BILL.IsError = "true";
                return false;
            }
        }
        /// <summary>
        /// 下载PDF文件
        /// </summary>
        private string DownloadPdf(BasePdfMessage pdf)
        {
            // An existing local file is returned without downloading. After a WebException this
            // overload waits 500 ms and tries again; the sixth failure sets IsError and rethrows.
            // Since the string overload makes six attempts of its own, one entry can see up to 36
            // requests. Other exceptions, such as InvalidDataException, propagate at once.
            int count = 0;
            while (true)
            {
                try
                {
                    string pdfPath = GetLocalPdfPath(pdf.FilePath);
                    if (File.Exists(pdfPath) == false)
                    {
                        CreatePath(pdfPath);
                        // The name passed to progress events is the file name up to its first dot,
                        // so "report.v2.pdf" gives "report".
                        DownloadPdf("http://" + url + "/" + pdf.FilePath, pdfPath,
                            Path.GetFileName(pdfPath).Split('.')[0]);
                    }
                    return pdfPath;
                }
                catch (WebException e) 
                {
                    count++;
                    if (count > 5)
                    {
                        Program.CurBill.BILL.IsError = "true";
                        throw;
                    }
                    LogOperate.WriteLog("第" + count + "次下载报错：" + e.Message );
                    Thread.Sleep(500);
                } 
            }
        }
        /// <summary>
        /// 下载PDF文件
        /// </summary>
        private string DownloadPdf(Ftp pdf)
        {
            // Unlike the BasePdfMessage overload, this one catches every exception type and
            // returns null after the sixth failure, which Execute reports as a failed download.
            int count = 0;
            while (true)
            {
                try
                {
                    string pdfPath = GetLocalPdfPath(pdf.AntiPdf);
                    string result = "";
                    LogOperate.WriteLog("pdfPath:" + pdfPath);
                    if (File.Exists(pdfPath) == false)
                    {
                        CreatePath(pdfPath);
                        result = DownloadPdf("http://" + url + "/" + pdf.AntiPdf, pdfPath,
                            Path.GetFileName(pdfPath).Split('.')[0]);
                    }
                    return result != "" ? "DLErr" : pdfPath;
                }
                catch (System.Exception ex)
                {
                    count++;
                    if (count > 5)
                    {
                        return null;
                    }
                    LogOperate.WriteLog("Ftp配置文件:http://" + url + "/" + pdf.AntiPdf + ", 下载失败" + count + "次:" + ex.InnerException); Program.CurBill.BILL.IsError = "true";
                    Thread.Sleep(500);
                }
            }
        }
       
        /// <summary>
        /// Each attempt builds a fresh client, applies the proxy when one is enabled, and resets
        /// DamagedFiles. A WebException leads to a 500 ms pause and another attempt. The sixth
        /// failure throws a new WebException with a fixed message.
        /// </summary>
        private string DownloadPdf(string url, string pdfPath, string m_PDFFileName)
        {
            int count = 0;
            while (true)
            {
                try
                {
                    DownloadComplete = false;
                    WC = new ExWebClient();
                    if (ProxyService.ProxyEnable)
                    {
                        
                        WC.Proxy = ProxyService.CurrentProxy;
                    }
                    DamagedFiles = new List<string>();
                    // Handlers are attached to each new client, so only the current attempt's
                    // events reach this instance.
                    WC.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(WC_DownloadProgressChanged);
                    WC.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(WC_DownloadFileCompleted);
                    DownloadComplete = false;
                    currentUrl = url;
                    LogOperate.WriteLog("开始下载：" + url);
                    // The expected size comes from a synchronous DownloadData of the same URL,
                    // made before the async download starts. It travels in the user state for the
                    // size check.
                    WC.DownloadFileAsync(new Uri(url), pdfPath, new DownloadFileInfo(m_PDFFileName, pdfPath, WC.DownloadData(new Uri(url)).Length));
                    LogOperate.WriteLog("结束下载：" + m_PDFFileName);
                    // Returns only after WC_DownloadFileCompleted sets DownloadComplete, which
                    // makes the async download blocking for the caller.
                    while (!DownloadComplete)
                    {

                    }
                    return "";
                }
                catch (WebException e)
                {
                    count++;
                    if (count > 5)
                    {
                        throw new WebException("域名解析失败,请检查网络状况;建议重启路由器.\r\n");
                    }
                    LogOperate.WriteLog("第" + count + "次报错：" + e.Message + "   url:"+url+"\r\n");
                    Thread.Sleep(500);
                    
                }
            }
        }
        /// <summary>
        /// UserState is the DownloadFileInfo passed to DownloadFileAsync.
        /// </summary>
        private void WC_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            EventHandler_Download((e.UserState as DownloadFileInfo).FileName, e.ProgressPercentage);
        }
        private void WC_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // Only the size decides success: expecting 20480 bytes but getting 10240 triggers
                // a retry. If the file is missing, reading Length throws, and the catch below ends
                // the wait.
                if (new FileInfo((e.UserState as DownloadFileInfo).FilePath).Length < (e.UserState as DownloadFileInfo).FileSize)
                {
                    if (Retry < 3)
                    {
                        Retry++;
                        EventHandler_Download("文件损坏,重试下载(" + Retry.ToString() + ")", 0);
                        // The nested call waits for its own completion, and that completion's
                        // handler sets DownloadComplete, so this path returns without setting it.
                        DownloadPdf(currentUrl, (e.UserState as DownloadFileInfo).FilePath, (e.UserState as DownloadFileInfo).FileName);
                        return;
                    }
                    else
                    {
                        DamagedFiles.Add("http://" + url + "/" + (e.UserState as DownloadFileInfo).FileName);
                        EventHandler_DownloadFail("http://" + url + "/" + (e.UserState as DownloadFileInfo).FileName, Retry);
                    }
                }
                else
                {
                    EventHandler_Download((e.UserState as DownloadFileInfo).FileName, 100);
                }
                // Runs after success and after the third failed retry, so the next file starts
                // with a count of zero.
                Retry = 0;
                DownloadComplete = true;
            }
            catch (Exception ex)
            {
                // Setting the flag here lets the waiting download call return even when the
                // handler throws.
                LogOperate.WriteLog("ex:" + ex.Message + "\r\n" + ex.StackTrace);
                DownloadComplete = true;
            }
        }
        /// <summary>
        /// 取远程路径的文件名，得到本地保存路径
        /// </summary>
        private string GetLocalPdfPath(string remotePath)
        {
            // "docs/bill/a.pdf" becomes path + "a.pdf". A name that resolves to the folder itself
            // or outside it, such as "..", fails the prefix check and throws.
            string[] files = remotePath.Split('/');
            string pdfPath = path + Path.GetFileName(files[files.Length - 1]);
            string baseDir = Path.GetFullPath(path);
            string fullPath = Path.GetFullPath(pdfPath);
            if (fullPath.Length <= baseDir.Length || !fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("无效的文件名：" + remotePath);
            }
            return pdfPath;
        }
        /// <summary>
        /// 路径不存在则创建目录
        /// </summary>
        /// <param name="path"></param>
        private void CreatePath(string path)
        {
            // Rebuilds the directory from the backslash-separated segments minus the last one, so
            // "C:\Temp\CryptoPDF2\a.pdf" gives "C:\Temp\CryptoPDF2\". Create also makes any
            // missing parent folders.
            string Path = "";
            string[] files = path.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < files.Length - 1; i++)
            {
                Path += files[i] + "\\";
            }
            DirectoryInfo dir = new DirectoryInfo(Path);
            if (!dir.Exists) dir.Create();
        }
        #region IAction 成员
        /// <summary>
        /// This overload does no work; it returns true with null and empty outputs.
        /// </summary>
        public bool Execute(object obj, out object outObj, out string outobj2)
        {
            outObj = null;
            outobj2 = "";
            return true;
        }
        #endregion
    }
   /// <summary>
   /// Hides WebClient's protected GetWebRequest with a public method that forwards to the base.
   /// WebClient's own requests still go through the base method, because this one does not override
   /// it.
   /// </summary>
   public class ExWebClient:WebClient
    {
        public virtual new WebRequest GetWebRequest(Uri address)
        {
            return base.GetWebRequest(address);
        }
    }
}
