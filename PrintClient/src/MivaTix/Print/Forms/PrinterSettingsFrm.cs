/*
 * Lets the user pick a printer and records the choice in an XML settings file, PS.xml in the
 * working directory. On Shown the form loads or rebuilds that file with Default, CO and ECO nodes,
 * writes the system default printer into Default, and fills the combo box with installed printers,
 * filtered by a web-service driver check when IsDm is not "0". On OK, setup type 1 validates the
 * printer's driver code locally and through the AntiPdfSvc service created on Load, then saves
 * name and code into ECO; any other type saves the name into CO and makes it the Windows default
 * printer. Shown must run before OK, because it sets the node properties the click handler writes
 * to.
 */
using System;
using System.Configuration.Install;
using System.Drawing.Printing;
using System.Text;
using System.Web.Services;
using System.Windows.Forms;
using System.Xml;

using MivaTix.Print.Forms.Class;
using MivaTix.Monitor.GetPCInformation;
using FenneTec;
using MivaTix.Print.Services;
using MivaTix.Print.Services.AntiPdfServiceReference;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// 打印机设置
    /// </summary>
    public partial class PrinterSettingsFrm : BaseFrm
    {
        /// <summary>
        /// Set only by the one-argument constructor; 1 selects the validated ECO path in
        /// btnAdd_Click, and any other value, including 0 from the parameterless constructor,
        /// selects the CO path.
        /// </summary>
        private int setupType;

        /// <summary>
        /// 系统默认打印机
        /// </summary>
        private string DefaultPrinter { get; set; }

        /// <summary>
        /// 专用打印机选择名称
        /// </summary>
        private string SelectedDefaultPrinter { get; set; }

        /// <summary>
        /// 专用打印机选择的驱动名称
        /// </summary>
        private string SelectedDefaultPrinterDriver { get; set; }

        /// <summary>
        /// 程序设置文件
        /// </summary>
        private string PSFile = "";
        /// <summary>
        /// Created in PrinterSettingsFrm_Load and used by btnAdd_Click for the setup type 1 check.
        /// </summary>
        private AntiPdfSvc antiPdfSvc { get; set; }

        /// <summary>
        /// DM打印
        /// </summary>
        public string IsDm = "0";

        /// <summary>
        /// Mirrors PSFile for the form's lifetime; with XmlResolver null, no external resources are
        /// resolved while loading.
        /// </summary>
        XmlDocument XDOC = new XmlDocument { XmlResolver = null };
        /// <summary>
        /// These point into XDOC once PrinterSettingsFrm_Shown succeeds and stay null if it closed
        /// the form on an error; btnAdd_Click edits their PN and PD attributes in place and then
        /// saves XDOC.
        /// </summary>
        private XmlNode XN_Default { get; set; }
        private XmlNode XN_CO { get; set; }
        private XmlNode XN_ECO { get; set; }

        public PrinterSettingsFrm()
        {
            InitializeComponent();
        }

        public PrinterSettingsFrm(int aSetupType)
        {
            InitializeComponent();
            setupType = aSetupType;
        }

        protected override void DoLoad()
        {
        }

        /// <summary>
        /// Every early return leaves DialogResult untouched, so the caller sees OK only when the
        /// end of the method is reached.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            string aPrinter; //专用打印机
            string pCode = "";
            string driveName = "";
            // An empty combo text means nothing was chosen, so nothing is saved.
            if (cmbPrinters.Text.ToString().Length == 0) return;

            aPrinter = cmbPrinters.Text.ToString();
            LogOperate.WriteLog("设置打印机名称：" + aPrinter);

            if (setupType == 1)
            {
                LogOperate.WriteLog("设置打印机名称2：" + aPrinter);
                // This fills pCode with the driver code. A non-empty return leads to a second
                // lookup through GetPrinterDriverName, and if that also returns text, the text is
                // shown and the click ends.
                driveName = PrintClass.GetPrinterDriverFromReg(aPrinter, ref pCode);
                if (driveName.Length > 0)
                {
                    driveName = PrintClass.GetPrinterDriverName(aPrinter, ref pCode);
                    if (driveName.Length > 0)
                    {
                        MsgBox.Show(driveName);
                        return;
                    }
                    
                }
                // Whichever lookup ran last, an empty pCode leaves nothing to check against.
                if (pCode.Length == 0)
                {
                    MsgBox.Show("读取打印机驱动名称失败");
                    return;
                }
                // Non-empty text here is shown to the user and ends the click; empty text lets the
                // checks go on.
                driveName = PrintClass.CcpitPrinterCheck(pCode);
                if (driveName.Length > 0)
                {
                    MsgBox.Show(driveName);
                    return;
                }

                // Connection settings are applied before the web-service call below; the proxy is
                // set only when ProxyService reports one.
                System.Net.ServicePointManager.Expect100Continue = true;
                if (ProxyService.ProxyEnable)
                {
                    antiPdfSvc.Proxy = ProxyService.CurrentProxy;
                }

                // Codes containing C1810 get an extra local check. An exception from it is shown
                // in an error window, and the flow then carries on to the service check.
                if (pCode.Contains("C1810"))
                {
                    try
                    {
                        bool result = CCheckPrinter.CheckSamungC1810();
                        if (result == false)
                        {
                            MsgBoxEx.ShowDialog("SamsungDriveErr", new MsgBoxEx());
                            return;
                        }
                    }
                    catch(Exception ex)
                    {
                        MsgBoxError.frmMsg errmsg = new MsgBoxError.frmMsg();
                        errmsg.Msg = ex.Message + "\r\n" + ex.StackTrace;
                        errmsg.Show();
                    }
                }

                // A null or empty answer rejects the printer; any other answer lets the name and
                // driver code be stored in ECO.
                if (string.IsNullOrEmpty(antiPdfSvc.PrinterCheckValue(pCode)))
                {
                    MsgBoxEx.ShowDialog("打印机不符合要求", new MsgBoxEx());
                    return;
                }
                else
                {
                    XN_ECO.Attributes["PN"].Value = aPrinter;
                    XN_ECO.Attributes["PD"].Value = pCode;
                    XDOC.Save(PSFile);
                    MsgBox.Show("打印机设置成功！");
                }
            }
            else
            {
                // The name is saved before SetDefaultPrinter runs, so the file keeps it even if
                // that call throws.
                XN_CO.Attributes["PN"].Value = aPrinter;
                XDOC.Save(PSFile);

                try
                {
                    if (!string.IsNullOrEmpty(aPrinter))
                    {
                        SetDefaultPrinter(aPrinter);
                    }
                    MsgBox.Show("打印机设置成功！");
                }
                catch (Exception ex)
                {
                    MsgBoxError.frmMsg errmsg = new MsgBoxError.frmMsg();
                    errmsg.Msg = ex.Message + "\r\n" + ex.StackTrace;
                    errmsg.Show();
                }
            }
            // This is reached after either successful save and also after an exception in the CO
            // branch.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// P/Invoke into winspool.drv that makes the named printer the Windows default and returns
        /// true on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv", EntryPoint = "SetDefaultPrinter")]
        public static extern bool SetDefaultPrinter(string Name);//设置指定打印机为默认打印机

        private void btnDelete_Click(object sender, EventArgs e)
        {
            
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
           
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void lvPrinter_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs before Shown. An empty PrintClass.DoAntiSrv only shows a message and leaves the
        /// service's Url unchanged.
        /// </summary>
        private void PrinterSettingsFrm_Load(object sender, EventArgs e)
        {
            antiPdfSvc = new AntiPdfSvc();
            if (!string.IsNullOrEmpty(PrintClass.DoAntiSrv))
            {
                antiPdfSvc.Url = PrintClass.DoAntiSrv;
            }
            else
            {
                MessageBox.Show("AntiPdfSvcURL is Empty!");
            }
        }

        private void lvPrinter_Leave(object sender, EventArgs e)
        {
            
        }

        private void lvPrinter_Enter(object sender, EventArgs e)
        {
            
        }

        private void lvPrinter_Click(object sender, EventArgs e)
        {
       
        }

        private void cmbPrinters_SelectedValueChanged(object sender, EventArgs e)
        {
         
        }

        private void PrinterSettingsFrm_Shown(object sender, EventArgs e)
        {
            try
            {
                // Template used when the file is missing, unreadable as XML or incomplete; all PN
                // and PD attributes start empty.
                StringBuilder DefaultXML = new StringBuilder();
                DefaultXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                DefaultXML.AppendLine("<PSConfig>");
                DefaultXML.AppendLine("  <Default PN=\"\" PD=\"\" />");
                DefaultXML.AppendLine("  <CO PN=\"\" PD=\"\" />");
                DefaultXML.AppendLine("  <ECO PN=\"\" PD=\"\" />");
                DefaultXML.AppendLine("</PSConfig>");

                // A relative path, so the file is resolved against the process's current
                // directory.
                PSFile = "PS.xml";
                if (System.IO.File.Exists(PSFile))
                {
                    try
                    {
                        XDOC.Load(PSFile);
                        // A file that parses but lacks any of the three nodes is treated like a
                        // parse error: this throw lands in the catch below, which overwrites the
                        // file with the template and drops earlier settings.
                        if (XDOC.SelectSingleNode("/PSConfig/Default") == null || XDOC.SelectSingleNode("/PSConfig/CO") == null || XDOC.SelectSingleNode("/PSConfig/ECO") == null)
                        {
                            throw new XmlException();
                        }
                    }
                    catch (XmlException)
                    {
                        XDOC.LoadXml(DefaultXML.ToString());
                        XDOC.Save(PSFile);
                    }
                }
                else
                {
                    XDOC.LoadXml(DefaultXML.ToString());
                    XDOC.Save(PSFile);
                }
                XN_Default = XDOC.SelectSingleNode("/PSConfig/Default");
                XN_CO = XDOC.SelectSingleNode("/PSConfig/CO");
                XN_ECO = XDOC.SelectSingleNode("/PSConfig/ECO");
            }
            catch (Exception ex)
            {
                // 设置文件不能读写: 没有可保存的打印机设置
                Close();
                // The form is already closed when the message shows, and the node properties may
                // still be null after this return.
                MsgBox.Show(ex.Message);
                return;
            }

            //获取系统默认打印机
            PrintDocument p = new PrintDocument();
            // A fresh PrintDocument reports the system default printer name.
            DefaultPrinter = p.PrinterSettings.PrinterName;
            // A failure to record the default is ignored so that the printer list still loads.
            try
            {
                XN_Default.Attributes["PN"].Value = DefaultPrinter;
                XDOC.Save(PSFile);
            }
            catch
            { ; }

            cmbPrinters.Items.Clear();
            foreach (string item in PrinterSettings.InstalledPrinters)
            {
                // With IsDm "0", every installed printer is listed and the system default is
                // preselected. Otherwise a printer is listed only when checkprint returns
                // non-empty text, and each added printer becomes the selection, so the last
                // accepted one ends up selected.
                if (IsDm == "0")
                {
                    cmbPrinters.Items.Add(item);
                    if (item == DefaultPrinter)
                    {
                        cmbPrinters.SelectedIndex = cmbPrinters.Items.IndexOf(item);
                    }
                }
                else
                {
                    string pCode = "";
                    // The check URL is read from app settings for each printer.
                    string url = System.Configuration.ConfigurationManager.AppSettings["PrinterCheckUrl"];
                    string checkPrint = "";
                    string driveName = PrintClass.GetPrinterDriverFromReg(item, ref pCode);
                    // This uses the same two-step lookup as btnAdd_Click: after a non-empty
                    // registry result the printer is checked only if GetPrinterDriverName returns
                    // empty, while an empty registry result goes straight to the check.
                    if (driveName.Length > 0)
                    {
                        driveName = PrintClass.GetPrinterDriverName(item, ref pCode);
                        if (driveName.Length == 0)
                        {
                            checkPrint = checkprint(pCode, url);
                            if (!string.IsNullOrEmpty(checkPrint))
                            {
                                cmbPrinters.Items.Add(item);
                                cmbPrinters.SelectedIndex = cmbPrinters.Items.IndexOf(item);
                            }
                        }
                    }
                    else
                    {
                        checkPrint = checkprint(pCode, url);
                        if (!string.IsNullOrEmpty(checkPrint))
                        {
                            cmbPrinters.Items.Add(item);
                            cmbPrinters.SelectedIndex = cmbPrinters.Items.IndexOf(item);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Builds a new service client for the given URL, applies the proxy if enabled, and returns
        /// the service's answer for the driver code. Any exception yields the string "false", which
        /// callers that test for non-empty text treat like any other answer.
        /// </summary>
        public string checkprint(string PrinterDriverName, string url)
        {
            string returnLog = null;
            AntiPdfSvc svc = new AntiPdfSvc();
            try
            {
                svc.Url = url;
                if (ProxyService.ProxyEnable)
                {
                    svc.Proxy = ProxyService.CurrentProxy;
                }
                returnLog = svc.PrinterCheckValue(PrinterDriverName);
            }
            catch
            {
                returnLog = "false";
            }
            return returnLog;
        }

        private void myInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {

        }

        private void myInstaller2_AfterInstall(object sender, InstallEventArgs e)
        {

        }
    }
}
