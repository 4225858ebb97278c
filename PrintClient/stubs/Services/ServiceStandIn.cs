// Stand-in for the MivaTix/FenneTec web services the print client calls (the SOAP services AntiPdfSvc and
// ZForm2Service, the document data service and the component-PDF host): one HTTP server on 127.0.0.1 at a
// port from the settings, which records each call. It issues bills (GetBill2) and authorises the print of
// those alone (DoAnti*: the component list, encrypted as the client decrypts it; a fault for any other),
// answers the printer whitelist, hands out print numbers once a document is printed and refuses the
// per-print fee (CompletePrintFX), as billing does here. The URLs it hands out are its own.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using FenneTec.Encryption;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MivaTix.Print.Services
{
    public class ServiceStandIn : IDisposable
    {
        private const string Ns = "http://tempuri.org/";

        /// <summary>
        /// Printer models the service accepts (as in the client's notice of supported printers)
        /// </summary>
        public static readonly string[] PrinterWhitelist = { "M251", "M252", "M451", "CP5225", "M551", "C1810" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<ServiceCall> _calls = new List<ServiceCall>();
        private readonly Dictionary<int, string> _issued = new Dictionary<int, string>();
        private readonly Dictionary<int, string> _printNos = new Dictionary<int, string>();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private int _lastPrintNo;

        public ServiceStandIn(int aPort)
        {
            Port = aPort;
            BaseUrl = "http://127.0.0.1:" + aPort + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "ServiceStandIn" }.Start();
        }

        /// <summary>
        /// Starts the stand-in on the port of the setting WebStandInPort; null when the setting is empty or
        /// the port is taken (another program serves it already)
        /// </summary>
        public static ServiceStandIn StartFromSettings()
        {
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["WebStandInPort"], out port))
            {
                return null;
            }
            try
            {
                return new ServiceStandIn(port);
            }
            catch (HttpListenerException)
            {
                return null;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return null;
            }
        }

        public int Port { get; private set; }

        public string BaseUrl { get; private set; }

        public string AntiPdfUrl
        {
            get { return BaseUrl + "AntiPdfSvc.asmx"; }
        }

        public string ZForm2Url
        {
            get { return BaseUrl + "ZForm2Service.svc"; }
        }

        /// <summary>
        /// The calls received so far, in order
        /// </summary>
        public List<ServiceCall> Calls
        {
            get
            {
                lock (_calls)
                {
                    return new List<ServiceCall>(_calls);
                }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        private void Handle(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    HandleSoap(context);
                }
                else
                {
                    HandleGet(context);
                }
            }
            catch (Exception ex)
            {
                Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }

        private void HandleGet(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            // the listener's own parse: System.Web's HttpUtility would switch Mono's ConfigurationManager to the
            // web configuration (no web.config) for the whole process, and a ServiceHost opened later finds no endpoint
            NameValueCollection query = context.Request.QueryString;
            if (path == "document")
            {
                Record("document", "GET", new[] { query["type"], query["docId"] }, "");
                Reply(context, 200, "text/xml", Encoding.UTF8.GetBytes(Document(query["type"] ?? "CO", query["docId"] ?? "0", query["isEco"] == "1")));
                return;
            }
            if (path.StartsWith("files/"))
            {
                string name = path.Substring("files/".Length);
                Record("files", "GET", new[] { name }, "");
                Reply(context, 200, "application/pdf", ComponentPdf(name));
                return;
            }
            Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        private void HandleSoap(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument { XmlResolver = null };
            request.Load(context.Request.InputStream);
            XmlNode body = request.DocumentElement.SelectSingleNode("*[local-name()='Body']");
            XmlNode call = body.SelectSingleNode("*");
            List<string> args = new List<string>();
            CollectArgs(call, args);
            string service = context.Request.Url.AbsolutePath.Trim('/');
            string method = call.LocalName;
            string response;
            string result;
            try
            {
                result = Dispatch(method, args.ToArray(), out response);
            }
            catch (Exception ex)
            {
                Record(service, method, args.ToArray(), "fault: " + ex.Message);
                Reply(context, 500, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Envelope(
                    "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>")));
                return;
            }
            Record(service, method, args.ToArray(), result);
            Reply(context, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Envelope(
                "<" + method + "Response xmlns=\"" + Ns + "\">" + response + "</" + method + "Response>")));
        }

        private string Dispatch(string method, string[] args, out string response)
        {
            string result;
            switch (method)
            {
                case "PrinterCheckValue":
                    result = PrinterCheckValue(args[0]);
                    break;
                case "DoAnti":
                case "DoAntiCopy":
                case "DoAntiNoCopy":
                    result = DoAnti(args[0], args[1], int.Parse(args[2]));
                    break;
                case "getGdiSettings1":
                    result = "1";
                    break;
                case "GetPrintNo_FX":
                case "GetPrintNo_FX_Preview":
                    lock (_printNos)
                    {
                        _printNos.TryGetValue(int.Parse(args[2]), out result);
                    }
                    result = result ?? "";
                    break;
                case "CompletePrintFX":
                    lock (_printNos)
                    {
                        int docId = int.Parse(args[2]);
                        if (!_printNos.ContainsKey(docId))
                        {
                            _printNos[docId] = (++_lastPrintNo).ToString("D8");
                        }
                    }
                    result = "0";
                    break;
                case "GetBill2":
                    result = GetBill2(args[0], args[1], args[2], args[3], args[4]);
                    break;
                case "LoginCheckMac":
                    result = args.Length > 2 && args[2].Length > 0 ? "true" : "false";
                    response = "<hasMac>" + result + "</hasMac><isLogin>true</isLogin>";
                    return result;
                case "SetECOStamp":
                case "SetCCOIC_Stamp":
                case "UpdatePrintStatue":
                    response = "";
                    return "";
                default:
                    throw new InvalidOperationException("unknown method " + method);
            }
            response = "<" + method + "Result>" + SecurityElement.Escape(result) + "</" + method + "Result>";
            return result;
        }

        private static string PrinterCheckValue(string driver)
        {
            string model = (driver ?? "").Replace('_', ' ').ToUpperInvariant();
            foreach (string accepted in PrinterWhitelist)
            {
                if (model.Contains(accepted))
                {
                    return "PCV-" + accepted;
                }
            }
            return "";
        }

        private string GetBill2(string docId, string compId, string userId, string dataType, string addPrint)
        {
            int zformId = int.Parse(docId);
            string invoiceNo = dataType + docId.PadLeft(8, '0');
            lock (_issued)
            {
                _issued[zformId] = compId;
            }
            StringBuilder bill = new StringBuilder("<document><bill>");
            AddElement(bill, "SerialNo", docId);
            AddElement(bill, "CoID", docId);
            AddElement(bill, "Zform_Id", docId);
            AddElement(bill, "CcpitCode", "CCPIT" + compId);
            AddElement(bill, "CompCode", compId);
            AddElement(bill, "CompName", "Company " + compId);
            AddElement(bill, "PrintUser", userId);
            AddElement(bill, "PrintMode", "1");
            AddElement(bill, "eCOOwn", "1");
            AddElement(bill, "eCOPrintMode", "1");
            AddElement(bill, "eCOCopyCount", addPrint == "1" ? "3" : "1");
            AddElement(bill, "eCOOriginalCount", "1");
            AddElement(bill, "PrinterCheckUrl", AntiPdfUrl);
            AddElement(bill, "DoAntiUrl", AntiPdfUrl);
            AddElement(bill, "CompletePrintUrl", AntiPdfUrl);
            AddElement(bill, "InvoiceNo", invoiceNo);
            AddElement(bill, "LossCopyPrint", "0");
            AddElement(bill, "SubTypeCode", dataType);
            AddElement(bill, "SortTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
            bill.Append("</bill></document>");
            return bill.ToString();
        }

        /// <summary>
        /// The print authorisation: "&lt;" + password encrypted + "&gt;" + component list encrypted with the password
        /// </summary>
        private string DoAnti(string ccpitCode, string compCode, int zformId)
        {
            lock (_issued)
            {
                if (!_issued.ContainsKey(zformId))
                {
                    throw new UnauthorizedAccessException("单据" + zformId + "未获打印授权");
                }
            }
            string host = "127.0.0.1:" + Port;
            StringBuilder xml = new StringBuilder("<document>");
            xml.Append("<ftp><user>eco</user><ftphost>" + host + "</ftphost><ftpport>" + Port + "</ftpport><pwd></pwd><antipdf>files/anti_" + zformId + ".pdf</antipdf></ftp>");
            AddComponent(xml, "bgoriginal", "正本底纹", "files/bgoriginal.pdf");
            AddComponent(xml, "bgcopy", "副本底纹", "files/bgcopy.pdf");
            AddComponent(xml, "ccpit", "签证章", "files/ccpit.pdf");
            AddComponent(xml, "ccpitsign", "签证签名", "files/ccpitsign.pdf");
            AddComponent(xml, "cancel", "作废章", "files/cancel.pdf");
            AddComponent(xml, "bgattach", "附页底纹", "files/bgattach.pdf");
            AddComponent(xml, "qrcode", "正本二维码", "files/qrcode_" + zformId + ".pdf");
            AddComponent(xml, "qrcode2", "副本二维码", "files/qrcode2_" + zformId + ".pdf");
            xml.Append("</document>");
            string password = Guid.NewGuid().ToString("N");
            Decryption crypto = new Decryption();
            return "<" + crypto.EncrypKey(password, "DECRYPTION_KEY_PLACEHOLDER") + ">" + crypto.EncrypKey(xml.ToString(), password);
        }

        /// <summary>
        /// The document's data for the report: its head (Doc) and its goods (Good); an eCO document prints in mode 1
        /// </summary>
        private string Document(string type, string docId, bool eco)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><document><Doc>");
            AddElement(xml, "DocID", docId);
            AddElement(xml, "DocTypeCode", type.ToUpperInvariant().StartsWith("FX") ? "FX" : type.ToUpperInvariant());
            AddElement(xml, "CoID", docId);
            AddElement(xml, "CcpitCode", "CCPIT01");
            AddElement(xml, "RecipientID", "CCPIT01");
            AddElement(xml, "SenderID", "C" + docId);
            AddElement(xml, "PrintUser", "U" + docId);
            AddElement(xml, "CommercialInvoiceNo", "INV" + docId);
            AddElement(xml, "ApplicationNo", "A" + docId);
            AddElement(xml, "SendCopies", "1");
            AddElement(xml, "NextID", "0");
            AddElement(xml, "PrintEnabled", "1");
            AddElement(xml, "PrintMode", eco ? "1" : "0");
            AddElement(xml, "DoAntiUrl", AntiPdfUrl);
            AddElement(xml, "PrinterCheckUrl", AntiPdfUrl);
            AddElement(xml, "CompletePrintUrl", AntiPdfUrl);
            xml.Append("</Doc>");
            for (int i = 1; i <= 2; i++)
            {
                xml.Append("<Good>");
                AddElement(xml, "GoodsName", "Goods " + i + " of " + docId);
                AddElement(xml, "HSCode", (8400 + i).ToString());
                AddElement(xml, "Quantity", (i * 10).ToString());
                AddElement(xml, "Mark", i == 1 ? "N/M " + docId : "");
                xml.Append("</Good>");
            }
            xml.Append("</document>");
            return xml.ToString();
        }

        /// <summary>
        /// A component PDF of one A4 page: the content (anti_*) is locked with the client's PDF password
        /// </summary>
        private byte[] ComponentPdf(string name)
        {
            lock (_files)
            {
                byte[] data;
                if (_files.TryGetValue(name, out data))
                {
                    return data;
                }
                PdfDocument pdf = new PdfDocument();
                PdfPage page = pdf.AddPage();
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    int hash = Math.Abs(name.GetHashCode());
                    gfx.DrawRectangle(new XSolidBrush(XColor.FromArgb(hash % 200, (hash / 7) % 200, (hash / 13) % 200)), 40 + hash % 300, 40 + (hash / 3) % 600, 120, 80);
                }
                if (name.StartsWith("anti_"))
                {
                    pdf.SecuritySettings.UserPassword = "PDF_PASSWORD_PLACEHOLDER";
                    pdf.SecuritySettings.OwnerPassword = "PDF_PASSWORD_PLACEHOLDER";
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    pdf.Save(stream, false);
                    data = stream.ToArray();
                }
                _files[name] = data;
                return data;
            }
        }

        private void Record(string service, string method, string[] args, string result)
        {
            lock (_calls)
            {
                _calls.Add(new ServiceCall(service, method, args, result));
            }
        }

        private static void CollectArgs(XmlNode node, List<string> args)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (child.SelectSingleNode("*") == null)
                {
                    args.Add(child.InnerText);
                }
                else
                {
                    CollectArgs(child, args);
                }
            }
        }

        private static void AddElement(StringBuilder xml, string name, string value)
        {
            xml.Append("<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">");
        }

        private static void AddComponent(StringBuilder xml, string name, string keyword, string file)
        {
            xml.Append("<" + name + "><keyword>" + keyword + "</keyword><version>1</version><filePath>" + file + "</filePath></" + name + ">");
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.OutputStream.Close();
        }
    }

    /// <summary>
    /// A call the stand-in received: service, method, arguments and what it answered
    /// </summary>
    public class ServiceCall
    {
        public ServiceCall(string service, string method, string[] args, string result)
        {
            Service = service;
            Method = method;
            Args = args;
            Result = result;
        }

        public string Service { get; private set; }
        public string Method { get; private set; }
        public string[] Args { get; private set; }
        public string Result { get; private set; }
    }
}
