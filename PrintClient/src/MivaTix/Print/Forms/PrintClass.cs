/*
 * Prints and previews trade documents using report templates. ShowReport takes a JSON parameter
 * string and a process id. SetPrintTemplate refreshes the local template copy when versions
 * differ, and SetInitParams turns the JSON into static fields and a report id. That id is looked
 * up in the local FastReportFormat table; with exactly one match, PreviewReport runs.
 * PreviewReport loads the document XML into the shared XMLData dataset (LoadXMLData), reshapes its
 * tables (SetReportData), builds an option table from EDI.XML (SetCoPrintModel), and hands
 * everything to ReportFastReport. Nearly all state is static and shared between calls, so order
 * matters: SetInitParams must run before LoadXMLData, because the download URL is built from the
 * fields it sets. Helpers at the end convert millimetres to pixels and measure text widths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using FastReport;
using FastReport.Data;
using Newtonsoft.Json;
using FenneTec;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Session state lives in static fields so the static methods and the preview form can share
    /// it. The only instance state is ReportID and the parsed parameter list, both filled by
    /// SetInitParams and read by ShowReport.
    /// </summary>
    public class PrintClass
    {
        #region 变量
        /// <summary>
        /// Raw JSON parameter text taken from the caller's first argument. When it is non-empty,
        /// LoadXMLData downloads the document from the server; when it is empty, LoadXMLData reads
        /// a local sample XML file named after the report id.
        /// </summary>
        internal static string AInPutData = "";
        /// <summary>
        /// These three fields hold the raw column text copied from the document table by
        /// SetMasterParam, untrimmed.
        /// </summary>
        internal static string ApplicantSign = "";
        internal static string RecipientID = "";
        internal static string FOB_Value = "";
        /// <summary>
        /// Document type code from the parameters. It is joined with AVer into ReportID, sent as
        /// the type argument of the download URL, and set to "FX" by LoadXMLData for four CO report
        /// ids.
        /// </summary>
        internal static string DataType = "";
        internal static string AVer = "";
        /// <summary>
        /// Document type key read from the DocTypeCode column and normalised by
        /// SetMasterParamFromXML. It names the EDI.XML section that the print settings are read
        /// from. After normalisation it is IV, PK, SD, CO, FX or eCo; LoadXMLData can also set it
        /// to SR.
        /// </summary>
        internal static string FZCoasCoType = "";
        internal static string FPrinter = "";
        /// <summary>
        /// Print mode from the PrintMode column; SetMasterParam forces it to 1 whenever FIsEco is
        /// true.
        /// </summary>
        internal static int FPrintMode = 0;
        /// <summary>
        /// Set by SetInitParams from the ECO parameter, forced true for the local CO07 sample, and
        /// reset to false for SR documents of version 4 or 11.
        /// </summary>
        internal static bool FIsEco = false;
        internal static int FCoID = 0;
        internal static bool FIsCo = false;
        /// <summary>
        /// Document id sent as docId. ShowReport also replaces its text in the parameter string
        /// when moving to the next document.
        /// </summary>
        internal static string DocID = "";
        /// <summary>
        /// Host from the parameters. In zcoas_print mode it is used as the whole download URL once
        /// commas become '&amp;'.
        /// </summary>
        internal static string Host = "";
        internal static string CompanyID = "";
        internal static string UserID = "";
        internal static string PrintSrv = "";
        internal static string PrintType = "";
        internal static string DoAntiSrv = "";
        /// <summary>
        /// The caller's argument array. Element 0 is overwritten in ShowReport when moving to the
        /// next document, so the caller's own array changes too.
        /// </summary>
        internal static string[] DataUrl = null;
        /// <summary>
        /// Id of the following document, read from the NextID column; it is "0" when that column
        /// cannot be read.
        /// </summary>
        internal static string pNextID = "0";
        internal static string ccpitCode = "";
        internal static string printUser = "";
        /// <summary>
        /// Warning text shown when the document may already have been issued; it is set only when
        /// SendCopies is above 1 and ApplicationNo is non-empty.
        /// </summary>
        internal static string copySend = "";
        internal static string CompAddPrint = "";
        internal static bool IsPrintEco = false; //订舱和委托确认收据打印用参数,用于判断上传数据
        
        internal static string FCompCode = "";
        internal static string FCcpitCode = "";
        internal static string FCompletePrintUrl = "";
        internal static string FPrinterCheckUrl = "";
        internal static string FDoAntiUrl = "";
        internal static string FPrintUser = "";
        internal static int FeCoOwn = 0;
        internal static int FeCOPrintMode = 0;
        internal static string FApplicationNo = "";
        internal static string FInvNo = "";
        internal static int FeCOCopyCount = 0;
        internal static int FeCOOriginalCount = 0;
        internal static string FeCORemark = "";
        /// <summary>
        /// False only when the PrintEnabled column text is exactly "0" after trimming; any other
        /// text, including empty, gives true.
        /// </summary>
        internal static bool PrintEnabled = false;
        /// <summary>
        /// 从Master表得到
        /// 最后一个特殊条款移至codelist的前一页底部左侧
        /// </summary>
        internal static bool SpecialTermsBefore = false;
        /// <summary>
        /// Read again from EDI.XML by SetReportData and SetCoPrintModel, so its value reflects the
        /// last of those calls.
        /// </summary>
        internal static bool FConModal = false;
        /// <summary>
        /// Dataset shared by every step. After SetReportData it holds dtDocument, dtCommodity,
        /// dtMark and zForm_MarkPicture; the SR path keeps the tables as downloaded.
        /// </summary>
        public static DataSet XMLData = null;
        /// <summary>
        /// Passed to the report as the IsTaoda option; nothing in this class changes it.
        /// </summary>
        internal static bool IsTaoda = false;
        internal static bool isPrint = false;
        /// <summary>
        /// Width in millimetres of the widest Mark text, measured with 8pt Arial in SetReportData;
        /// it is passed to the report as Mark_DBMaxLength.
        /// </summary>
        internal static decimal FMaxMarkWidth = 0;
        /// <summary>
        /// true:打印空格
        /// false:不打印空格
        /// </summary>
        internal static bool PrintEmptyMark = false;
        internal static float ForceIndentHeightCurr = 40f;
        internal static float ForceIndentHeightLast = 0f;
        internal static float PageFooterHeight = 0f;
        #endregion
		#region 属性
		/// <summary>
		/// Set to this process's id by the constructor, then overwritten in ShowReport with the
		/// caller's second argument.
		/// </summary>
		public static string ProcessID
        {
            get
            {
                return m_ProcessID;
            }
            set
            {
                m_ProcessID = value;
            }
        }
		/// <summary>
		/// Preview form that ShowReport hides when moving to the next document, so it must already
		/// be set whenever isnext is "1".
		/// </summary>
		public static CustomPreviewFrm custPreview
        {
            get
            {
                return m_CustomPreviewFrm;
            }
            set
            {
                m_CustomPreviewFrm = value;
            }
        }
        #endregion
        #region 方法
        #region 构造函数
		#endregion
        #region 获取屏DPI的Win32 API
        /// <summary>
        /// GDI call used by the millimetre/pixel conversions with index 4 (HORZSIZE, width in
        /// millimetres) and index 8 (HORZRES, width in pixels).
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(
            IntPtr hdc, // handle to DC
            int Index // index of capability
           );
        #endregion
        /// <summary>
        /// DataType plus AVer in upper case; for example "co" and "01" give "CO01". It is the key
        /// for the FastReportFormat lookup.
        /// </summary>
        private string ReportID = "";
        public PrintClass()
        {
            ProcessID = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
        }
        private static string m_ProcessID;
        private static CustomPreviewFrm m_CustomPreviewFrm;
        /// <summary>
        /// JSON parameters parsed by SetInitParams; only the first element is read.
        /// </summary>
        private System.Collections.Generic.List<PrintParamCmd> printParamCmd = null;
        /// <summary>
        /// 显示打印报表
        /// </summary>
        /// <param name="pDataUrl"></param>
        public void ShowReport(string[] pDataUrl, string isnext = "0")
        {
            // Stores the caller's array itself, not a copy; the next-document branch below
            // rewrites element 0 of that same array.
            DataUrl = pDataUrl;
            LogOperate.WriteLog("对应报表模板, isnext:" + isnext);
            // Wait form shown during the template check and lookup. It is closed just before a
            // preview starts, and the finally block disposes it on every path.
            WaitFrm waitFrm = new WaitFrm();
            try
            {
                waitFrm.Show();
                waitFrm.Update();
                // isnext "1" moves to the next document named in the already loaded XMLData;
                // without loaded data, the current parameters are used as given.
                if (isnext == "1" && XMLData != null)
                {
                    if (XMLData.Tables[0].Rows.Count > 0)
                    {
                        string nextId = XMLData.Tables[0].Rows[0]["NextID"].ToString().Trim();
                        string nextSubType = XMLData.Tables[0].Rows[0]["SubType"].ToString();
                        // A CR subtype is treated as SR version 11.
                        if (nextSubType.ToUpper() == "CR") nextSubType = "sr_11";
                        // The version is the text after the first underscore, so "co_02" gives
                        // "02". With no underscore, IndexOf returns -1 and the whole subtype is
                        // kept.
                        string nextVer = nextSubType.Substring(nextSubType.IndexOf("_") + 1);
                        if (nextId != "" && nextId != "0" && nextId != null)
                        {
                            // Rewrites the previous JSON by plain text replacement: every
                            // occurrence of the DocID text, the lower-case type_version token, and
                            // the 'Ver':'x' pair. Example: DataType "CO", AVer "01" and next
                            // subtype "co_02" turn "co_01" into "co_02" and 'Ver':'01' into
                            // 'Ver':'02'.
                            AInPutData = pDataUrl[0].Replace(DocID, nextId).Replace(DataType.ToLower() + "_" + AVer, nextSubType).Replace("'Ver':'" + AVer + "'", "'Ver':'" + nextVer + "'");
                            DataUrl[0] = AInPutData;
                            // Hides the current preview before the next document is loaded.
                            custPreview.Hide();
                        }
                        else
                        {
                            // NextID empty or "0" means there is no further document, so nothing
                            // is reloaded.
                            MessageBox.Show("当前是最后一份!");
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("当前是最后一份!");
                        return;
                    }
                }
                else
                {
                    AInPutData = pDataUrl[0];
                }
                // The second argument is the caller's process id; the array needs at least two
                // elements, and a shorter one throws into the catch below.
                ProcessID = pDataUrl[1];
                LogOperate.WriteLog("外部传入参数：" + pDataUrl[0]);
                // Templates are refreshed first. SetInitParams must then fill DataType, AVer,
                // DocID and ReportID before the lookup and any download.
                SetPrintTemplate();
                SetInitParams();
                // Looks up the template rows for ReportID in the local SQLite table, with single
                // quotes doubled inside the literal.
                string strsql = string.Format("Select * From FastReportFormat Where RptID = '{0}'", ReportID.ToUpper().Replace("'", "''"));
                DataSet tmpDataSet = SQLiteDB.GetDataSet(strsql);
                // No row means the local components lack this template. The user is told to
                // upgrade; for some hosts a download page is also opened, and nothing is printed.
                if (tmpDataSet.Tables[0].Rows.Count == 0)
                {
                    string msg = "您的功能组件不是最新版本，请升级或重新安装最新功能组件。";
                    string url = "";
                    if (Host.IndexOf("origin-portal.example") != -1) { url = "http://origin-portal.example/portal/"; }
                    else if (Host.IndexOf("forms-two.example") != -1) { url = "http://forms-two.example/Html/Index?id=Download"; }
                    else if (Host.IndexOf("forms-three.example") != -1) { url = "http://forms-three.example/Html/Index?id=Download"; }
                    else url = "";
                    if (url != "") msg += "点击“确定”跳转到指定下载页面。";
                    MsgBox.Show(msg);
                    if (url != "") System.Diagnostics.Process.Start(url);// 跳转到指定下载页面。
                    LogOperate.WriteLog("未找到对应报表模板, RptID:" + ReportID);
                    return;
                }
                else if (tmpDataSet.Tables[0].Rows.Count > 1)
                {
                    ReportTemplateFrm rptFrm = new ReportTemplateFrm(ReportID);
                    rptFrm.ShowDialog();
                    rptFrm.Dispose();
                    return;
                }
                else if (tmpDataSet.Tables[0].Rows.Count == 1)
                {
                    // Uses the RptID as stored in the table, whose case may differ from ReportID.
                    string a_RptID = tmpDataSet.Tables[0].Rows[0]["RptID"].ToString();
                    // The wait form is closed before the preview starts; the finally block still
                    // disposes it.
                    waitFrm.Close();
                    PreviewReport(a_RptID);
                }
            }
            catch (Exception ee) { LogOperate.WriteLog("ShowReport:\r\n" + ee.Message + "\r\n" + ee.StackTrace); }
            finally { waitFrm.Dispose(); }
        }
        /// <summary>
		/// 预览报表
		/// </summary>
		/// <param name="pRptID"></param>
		public static void PreviewReport(string pRptID)
		{
            // The first two characters pick the path: "SR" loads data only, while every other id
            // gets full reshaping and options. An id shorter than two characters makes Substring
            // throw outside any try block here.
            LogOperate.WriteLog(pRptID);
            switch (pRptID.Substring(0, 2))
            {
                case "SR":
                    // SR data is loaded without table renaming or mark extraction, so the SR
                    // report receives the dataset as downloaded.
                    SetReportDataForSR(pRptID);
                    try
                    {
                        if (XMLData != null)
                        {
                            // Each column is read in its own try block, so a missing column resets
                            // only that field (pNextID to "0", the others to empty) and the rest
                            // are still read.
                            try
                            {
                                pNextID = XMLData.Tables[0].Rows[0]["NextID"].ToString();
                            }
                            catch { pNextID = "0"; }
                            try
                            {
                                ccpitCode = XMLData.Tables[0].Rows[0]["CcpitCode"].ToString();
                            }
                            catch { ccpitCode = ""; }
                            try
                            {
                                printUser = XMLData.Tables[0].Rows[0]["PrintUser"].ToString();
                            }
                            catch { printUser = ""; }
                            try
                            {
                                string sendCopies = XMLData.Tables[0].Rows[0]["SendCopies"].ToString();
                                string ApplicationNo = XMLData.Tables[0].Rows[0]["ApplicationNo"].ToString();
                                // Non-numeric SendCopies throws and clears copySend. A value of 1
                                // or less leaves copySend as it was.
                                if (Convert.ToInt32(sendCopies) > 1)
                                {
                                    if (ApplicationNo != "") copySend = "注意：该单证可能被签发过";
                                }
                            }
                            catch { copySend = ""; }
                        }
                        ReportFastReport.CustomPreview_SR(pRptID, XMLData);
                    }
                    catch (Exception ee) { LogOperate.WriteLog(ee.Message + "\r\n" + ee.StackTrace); }
                    break;
                default:
                    // Stops when loading or reshaping fails; SetReportData has already shown the
                    // user a message.
                    if (!SetReportData(pRptID)) return;
                    try
                    {
                        // Options are built fresh for each preview; SetCoPrintModel clears the
                        // table before filling it.
                        Hashtable tmpHash = new Hashtable();
                        SetCoPrintModel(ref tmpHash, XMLData);
                        if (XMLData != null)
                        {
                            try
                            {
                                pNextID = XMLData.Tables[0].Rows[0]["NextID"].ToString();
                            }
                            catch { pNextID = "0"; }
                        }

                        ReportFastReport.CustomPreview(pRptID, XMLData, tmpHash);
                    }
                    catch (Exception ee) { LogOperate.WriteLog("PreviewReport:" + ee.Message + "\r\n" + ee.StackTrace); }
                    break;

            }
         
		}
        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="pRptID"></param>
        public void PrintReport(string pRptID)
        {
            // Same two paths as PreviewReport, but it opens the design entry points and does not
            // read the NextID or copy-warning fields.
            switch (pRptID.Substring(0, 2))
            {
                case "SR":
                    SetReportDataForSR(pRptID);
                    try
                    {
                        ReportFastReport.CustomDesign_SR(pRptID, XMLData);
                    }
                    catch (Exception ee) { LogOperate.WriteLog(ee.Message + "\r\n" + ee.StackTrace); }
                    break;
                default:
                    if (!SetReportData(pRptID)) return;
                    // Created outside the try block so it exists even when SetCoPrintModel throws;
                    // the design call is then skipped and the error is logged.
                    Hashtable tmpHash = new Hashtable();
                    try
                    {
                        SetCoPrintModel(ref tmpHash, XMLData);
                        ReportFastReport.CustomDesign(pRptID, XMLData, tmpHash);
                    }
                    catch (Exception ee) { LogOperate.WriteLog(ee.Message + "\r\n" + ee.StackTrace); }
                    break;
            }
        }
        /// <summary>
        /// 设置报表数据
        /// </summary>
        /// <param name="pRptID"></param>
        public static bool SetReportData(string pRptID)
        {
            try
            {
                // An exception from LoadXMLData is logged and treated as a failed load.
                bool flag = false;
                try
                {
                    flag = LoadXMLData(pRptID);
                }
                catch (Exception ee) { LogOperate.WriteLog("LoadXMLData Err:" + ee.Message); }
                if (!flag)
                {
                    LogOperate.WriteLog("获收单据XML数据失败!");
                    MsgBoxEx.ShowDialog("获取Xml失败",new MsgBoxEx());
                    return false;
                }
                else
                {
                    LogOperate.WriteLog("开始格式化XML数据 Begin");
                    // At least a document table and a goods table are required; with fewer tables
                    // the user is asked to fill in goods first.
                    if (XMLData.Tables.Count < 2)
                    {
                        LogOperate.WriteLog("XMLData的Tables.Count < 2");
                        MsgBox.Show("请先填写商品信息！");
                        return false;
                    }
                    // Renamed so later steps can use fixed names; SetCoPrintModel looks up
                    // dtDocument and dtMark by name.
                    XMLData.Tables[0].TableName = "dtDocument";
                    // The goods table may be named "Good" or "Goods"; "Good" wins when both exist,
                    // and with neither the user is told and false is returned.
                    string strGoods = "Good";
                    if (XMLData.Tables.IndexOf("Good") == -1)
                    {
                        if (XMLData.Tables.IndexOf("Goods") == -1)
                        {
                            MsgBoxEx.ShowDialog("未包含商品信息", new MsgBoxEx());
                            return false;
                        }
                        strGoods = "Goods";
                    }
                    XMLData.Tables[strGoods].TableName = "dtCommodity";
                    //将Doc表中的字段赋值给全局变量
                    SetMasterParamFromXML(XMLData.Tables["dtDocument"]);
                    if (FZCoasCoType.ToLower() == "co") FIsCo = true;
                    // EDI.XML sits beside the executable. Two flags are read, and
                    // SpecialTermsBefore is written into COPrintOnTop and saved, so
                    // SetCoPrintModel later reads it back as ACOPrintOnTop.
                    string ediXML = System.Windows.Forms.Application.StartupPath + @"\EDI.XML";
                    XMLClass xmlClass = new XMLClass(ediXML);
                    FConModal = xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal");
                    PrintEmptyMark = xmlClass.GetNodeValueBool(FZCoasCoType, "PrintEmptyMark");
                    xmlClass.SetNodeValue(FZCoasCoType, "COPrintOnTop", SpecialTermsBefore.ToString());
                    xmlClass.SaveXml();
                    DataTable dt_commodity = XMLData.Tables["dtCommodity"];
                    // Makes sure an empty mark-picture table with MarkName and MarkPicPath columns
                    // exists, so the IsHasMarkPic check in SetCoPrintModel finds a table even when
                    // the XML had none.
                    if (XMLData.Tables["zForm_MarkPicture"] == null)
                    {
                        DataTable dt_MarkPic = new DataTable("zForm_MarkPicture");
                        DataColumn MarkPicCol = new DataColumn("MarkName", System.Type.GetType("System.String"));
                        DataColumn picPathCol = new DataColumn("MarkPicPath", System.Type.GetType("System.String"));
                        dt_MarkPic.Columns.Add(MarkPicCol);
                        dt_MarkPic.Columns.Add(picPathCol);
                        XMLData.Tables.Add(dt_MarkPic);
                        XMLData.AcceptChanges();
                    }
                    // dtMark takes the commodity schema without rows and then receives copies of
                    // the rows that carry a mark.
                    DataTable dt_mark = new DataTable();
                    dt_mark = dt_commodity.Clone();//复制Commodity表的结构

                    dt_mark.TableName = "dtMark";
                    try
                    {
                        foreach (DataRow dr in dt_commodity.Rows)
                        {
                            // A row is copied when the type is CO and PrintEmptyMark is on (then
                            // every row is copied), or when any of Mark, Mark_Pic or Mark_ZF_Pic
                            // exists and is non-empty. Example: CO with PrintEmptyMark off, Mark
                            // "" and Mark_Pic "a.png" is copied.
                            if ((FZCoasCoType.ToLower() == "co" && PrintEmptyMark) ||
                                (dt_commodity.Columns.IndexOf("Mark") > -1 && dr["Mark"].ToString().Length > 0) ||
                                (dt_commodity.Columns.IndexOf("Mark_Pic") > -1 && dr["Mark_Pic"].ToString().Length > 0) ||
                                (dt_commodity.Columns.IndexOf("Mark_ZF_Pic") > -1 && dr["Mark_ZF_Pic"].ToString().Length > 0))
                            {
                                dt_mark.Rows.Add(dr.ItemArray);
                            }
                        }
                        //需要将唛头部分移动到dt_mark中去
                        dt_mark.AcceptChanges();
                        XMLData.Tables.Add(dt_mark);
                        XMLData.AcceptChanges();
                        //查询最长长度的唛头
                        DataRow[] drAry = dt_commodity.Select("len(Mark)>0", "", DataViewRowState.CurrentRows);
                        FMaxMarkWidth = 0;
                        foreach (DataRow dr in drAry)
                        {
                            // Each width is in millimetres for 8pt Arial, and only the largest is
                            // kept.
                            decimal iValue = GetTextWidth(dr["Mark"].ToString());
                            if (FMaxMarkWidth < iValue) FMaxMarkWidth = iValue;
                        }
                    }
                    catch (Exception ee) { LogOperate.WriteLog(ee.Message); }
                    return flag;
                }
            }
            catch (Exception ee) 
            {
                // Errors outside the inner try blocks are reported to the user as a local .NET
                // Framework problem and give false.
                LogOperate.WriteLog("SetReportData:" + ee.Message);
                MessageBox.Show("本机.NetFramework错误，请重新安装.NetFramework，错误定位:SetReportData");
                return false;
            }
            
        }
        /// <summary>
        /// 设置报表数据(收汇通知书)
        /// </summary>
        /// <param name="pRptID"></param>
        public static bool SetReportDataForSR(string pRptID)
        {
            // Only loads the XML; the table names, the mark table and the master fields are left
            // as they were.
            bool flag = false;
            try
            {
                flag = LoadXMLData(pRptID);
            }
            catch (Exception ee) { LogOperate.WriteLog("LoadXMLData Err:" + ee.Message); }
            if (!flag)
            {
                LogOperate.WriteLog("获收单据XML数据失败!");
                MsgBoxEx.ShowDialog("获取Xml失败", new MsgBoxEx());
                return false;
            }
            else
            {
                LogOperate.WriteLog("开始格式化XML数据 Begin");
                return true;
            }
        }
        /// <summary>
        /// 读取XML文档
        /// </summary>
        /// <returns></returns>
        public static bool LoadXMLData(string pRptID)
        {
            // Returns true when XMLData was filled. Exceptions from the download step are caught
            // inside, and those from the local file path reach the caller.
            LogOperate.WriteLog("加载XML数据 Begin -> DataType:" + DataType + " DocID:" + DocID);
            XmlDocument xml = new XmlDocument();
            // Non-empty parameters mean a server download; otherwise a local sample file is read
            // by report id.
            if (AInPutData.Length > 0)
            {
                // These four CO ids are the FX versions that SetInitParams relabelled as CO.
                // Setting DataType back to FX makes the URL ask for FX data and sends later steps
                // into their FX branches.
                if(pRptID.ToUpper() == "CO18"){
                    DataType = "FX";
                    pRptID = "FX18";
                }
                else if(pRptID.ToUpper() == "CO19"){
                    DataType = "FX";
                    pRptID = "FX19";
                }
                else if(pRptID.ToUpper() == "CO02"){
                    DataType = "FX";
                    pRptID = "FX02";
                }
                else if(pRptID.ToUpper() == "CO14"){
                    DataType = "FX";
                    pRptID = "FX14";
                }
                // The old dataset is replaced before downloading, so a failed download leaves
                // XMLData empty rather than stale.
                XMLData = new DataSet();
                string file = "";
                string sURL = "";
                // The URL is TMPURL plus type and docId, with isEco=1 for eco documents. SeaPrint
                // and agentprint add printtype; the two zformprint modes add compID and printtype.
                // Example: zcoas_print with Host "...?a=1,b=2" downloads "...?a=1&b=2".
                switch (PrintType)
                {
                    case "":
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID + (FIsEco ? "&isEco=1" : "");
                        break;
                    case "SeaPrint":
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID
                            + (FIsEco ? "&isEco=1" : "") + "&printtype=" + PrintType;
                        break;
                    case "agentprint":
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID
                            + (FIsEco ? "&isEco=1" : "") + "&printtype=" + PrintType;
                        break;
                    case "db_zformprint":
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID
                            + "&compID=" + CompanyID + "&printtype=" + PrintType
                            + (FIsEco ? "&isEco=1" : "");
                        break;
                    case "zcoas_zformprint":
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID
                            + "&compID=" + CompanyID + "&printtype=" + PrintType
                            + (FIsEco ? "&isEco=1" : "");
                        break;
                    case "zcoas_print":
                        Host = Host.Replace(",", "&").Replace("\r", "").Replace("\n", "");
                        // PrintSrv gets the same comma and line-break normalisation as Host.
                        PrintSrv = PrintSrv.Replace(",", "&").Replace("\r", "").Replace("\n", "");
                        sURL = Host;
                        break;
                    default:
                        sURL = ConfigOperate.TMPURL + "type=" + DataType + "&docId=" + DocID + (FIsEco ? "&isEco=1" : "");
                        break;
                }
                // A fixed file in the temp folder, overwritten on each call; a lock on it from
                // another process is handled in the catch below.
                file = SysVar.TempPath + @"\temp.xml";
                bool isSuccess;
                // The loop repeats only after another process has been killed; every other path
                // returns.
                while (true)
                {
                    try
                    {
                        isSuccess = HttpDown.DownloadFile(file, sURL);
                        LogOperate.WriteLog("下载是否成功：" + isSuccess);
                        if (isSuccess)
                        {
                            try
                            {
                                LogOperate.WriteLog(" XMLData.ReadXml方法加载前！" + file);
                                // A ReadXml failure is only logged. The Tables[0] access below
                                // then throws on the empty dataset, and the catch turns that into
                                // false.
                                XMLData.ReadXml(file);
                            }
                            catch (Exception ee)
                            {
                                LogOperate.WriteLog(" XMLData.ReadXml方法加载失败！" + ee.Message);
                            }
                            
                            LogOperate.WriteLog("加载XML数据成功！");
                            if (XMLData.Tables[0].Rows.Count > 0)
                            {
                                // SR documents of version 4 or 11 switch to SR mode, which affects
                                // later reads of FIsEco, PrintType and FZCoasCoType.
                                if (DataType == "SR" && (AVer == "4" || AVer == "11"))
                                {
                                    FIsEco = false;
                                    PrintType = "SR";
                                    FZCoasCoType = "SR";
                                }
                            }
                            // Loading the same file into an XmlDocument throws on malformed XML,
                            // which the catch also turns into false.
                            xml.Load(file);
                            LogOperate.WriteLog("下载远程XML数据成功！");
                        }
                        // A failed download returns false without reading any file.
                        return isSuccess;
                    }
                    catch (Exception e)
                    {
                        LogOperate.WriteLog("下载远程XML数据失败！" + e.Message);
                        // For a file-in-use error, processes with a fixed name are found. With two
                        // or more, one that is not this process is killed and awaited before the
                        // download is retried; otherwise the method returns false.
                        if (e.Message.IndexOf("正由另一进程使用") != -1)
                        {
                            System.Diagnostics.Process[] prcs = System.Diagnostics.Process.GetProcessesByName("MivaTix.Print.ZForm");
                            if (prcs.Length > 0)
                            {
                                if (prcs.Length>1)
                                {
                                    // Takes the first process unless it is the current one, in
                                    // which case it takes the second.
                                    System.Diagnostics.Process other = prcs[0].Id == System.Diagnostics.Process.GetCurrentProcess().Id ? prcs[1] : prcs[0];
                                    other.Kill();
                                    other.WaitForExit();
                                    continue;
                                }
                                
                            }
                            
                        }
                        
                        return false;
                    }
                }
                

            }
            else
            {
                string strsql = string.Format("Select RptName From FastReportFormat Where RptID = '{0}'", pRptID.Replace("'", "''"));
                DataSet tmpDataSet = SQLiteDB.GetDataSet(strsql);
                if (tmpDataSet.Tables[0].Rows.Count == 0)
                {
                    MsgBox.Show("未找到对应报表模板!");
                    LogOperate.WriteLog("未找到对应报表模板!");
                    return false;
                }

                string file = SysVar.AppPath + @"XML\" + pRptID + ".xml";
                // The local CO07 sample is always treated as an eco document.
                if (pRptID.ToLower() == "CO07".ToLower()) FIsEco = true;
                if (System.IO.File.Exists(file))
                {
                    XMLData = new DataSet();
                    XMLData.ReadXml(file);
                    xml.Load(file);
                    LogOperate.WriteLog("加载XML数据 End");
                }
                else
                {
                    MsgBox.Show("未找到报表对应的XML数据文件!");
                    LogOperate.WriteLog("未找到报表对应的XML数据文件!");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
		/// 设置初始化打印信息
		/// <param name="pDataUrl[0]">报表数据源URL</param>
		/// <param name="pDataUrl[1]">进程ID</param>
		/// </summary>
		public void SetInitParams()
        {
            LogOperate.WriteLog("分析外部传入的参数 Begin");
            // Empty input is only logged, so DataType, DocID and ReportID keep their earlier
            // values.
            if (AInPutData.Length == 0)
            {
                LogOperate.WriteLog("外部传入错误的空参数:");
            }
            else
            {
                // Expects a JSON array of PrintParamCmd objects; only the first element is used.
                printParamCmd = (List<PrintParamCmd>)JsonConvert.DeserializeObject(AInPutData, typeof(List<PrintParamCmd>));
                if (printParamCmd.Count == 0)
                {
                    MsgBox.Show("传入打印参数错误!");
                }
                else
                {
                    // FX versions 18, 19, 02 and 14 are relabelled as eco CO documents, giving
                    // report ids CO18, CO19, CO02 and CO14. LoadXMLData maps them back to FX for
                    // the download.
                    switch (printParamCmd[0].DataType.ToUpper())
                    {
                        case "FX":
                            switch (printParamCmd[0].Ver)
                            {
                                case "18":
                                    printParamCmd[0].DataType = "CO";
                                    printParamCmd[0].ECO = "1";
                                    break;

                                case "19":
                                    printParamCmd[0].DataType = "CO";
                                    printParamCmd[0].ECO = "1";
                                    break;
                                case "02":
                                    printParamCmd[0].DataType = "CO";
                                    printParamCmd[0].ECO = "1";
                                    break;
                                case "14":
                                    printParamCmd[0].DataType = "CO";
                                    printParamCmd[0].ECO = "1";
                                    break;
                            }
                            break;
                    }
                    DataType = printParamCmd[0].DataType;
                    AVer = printParamCmd[0].Ver;
                    DocID = printParamCmd[0].DocID;
                    Host = printParamCmd[0].Host;
                    CompanyID = printParamCmd[0].CompanyID;
                    UserID = printParamCmd[0].UserID;
                    PrintSrv = printParamCmd[0].PrintSrv;
                    DoAntiSrv = printParamCmd[0].DoAntiSrv;
                    PrintType = printParamCmd[0].PrintType;
                    CompAddPrint = printParamCmd[0].CompAddPrint;
                    string aECO = printParamCmd[0].ECO;
                    FIsEco = false;
                    // ECO "1" or "true" in any case marks an eco document. An empty type then
                    // becomes CO07, and an empty version becomes 07.
                    if (aECO == "1" || aECO.ToLower() == "true")
                    {
                        FIsEco = true;
                        if (DataType == "")
                        {
                            DataType = "CO";
                            AVer = "07";
                        }
                        if (AVer.Length == 0) AVer = "07";

                    }
                    else
                    {
                        // A non-eco CO with no version defaults to version 01.
                        if (DataType.ToUpper() == "CO" && AVer.Length == 0) AVer = "01";
                    }
                    // Example: DataType "FX", Ver "18" becomes CO with ECO "1", so ReportID is
                    // "CO18"; later LoadXMLData("CO18") sets DataType back to FX.
                    ReportID = DataType + AVer;
                    ReportID = ReportID.ToUpper();
                    LogOperate.WriteLog("模板类型：" + ReportID);
                    // Resets the printed flag for the new document.
                    isPrint = false;

                    LogOperate.WriteLog("分析外部传入的参数End");
                }
            }
        }
        
        /// <summary>
		/// 设置打印模板
		/// </summary>
        public static void SetPrintTemplate()
        {
            // sCv comes from the registry (default "0") and sIniVersion from EDI.XML (default
            // "0"); both are cached in the static fields.
            sCv = GetCopyVer();
            sIniVersion = GetEDIv();
            LogOperate.WriteLog("目录SysVar.DocumentsPath：" + SysVar.DocumentsPath);
            // With no documents path configured, no template copy is made.
            if (SysVar.DocumentsPath != "")
            {
                LogOperate.WriteLog("是否存在目录：" + System.IO.Directory.Exists(SysVar.DocumentsPath));
                // A missing folder is created, the Data templates and EDI.ini are copied into it,
                // and on failure the partly copied Data folder is deleted.
                if (!System.IO.Directory.Exists(SysVar.DocumentsPath))
                {
                    try
                    {
                        LogOperate.WriteLog("目录：" + SysVar.AppPath);
                        LogOperate.WriteLog("目录2：" + SysVar.DocumentsPath);
                        FileOperate.CreateDir(SysVar.DocumentsPath);
                        CopyTemplate(SysVar.AppPath + @"Data", SysVar.DocumentsPath + @"Data");
                        System.IO.File.Copy(SysVar.AppPath + "EDI.ini", SysVar.DocumentsPath + "EDI.ini");
                        LogOperate.WriteLog("无模板文件, 复制打印模板文件");
                    }
                    catch (Exception e)
                    {
                        System.IO.Directory.Delete(SysVar.DocumentsPath + @"Data", true);
                        LogOperate.WriteLog("SetPrintTemplate方法出错：" + e.Message);
                        MsgBox.Show(e.Message);
                    }
                }
                else
                {
                    LogOperate.WriteLog("sCv:" + sCv + ",sIniVersion:" + sIniVersion);
                    // When the versions differ, the whole folder is deleted and rebuilt. CreatEDI
                    // then writes the registry version into EDI.XML, so the next call finds them
                    // equal and skips the copy.
                    if (sCv != sIniVersion)
                    {
                        LogOperate.WriteLog("删除目录：" + SysVar.DocumentsPath);
                        System.IO.Directory.Delete(SysVar.DocumentsPath, true);
                        LogOperate.WriteLog("删除目录结束：" + SysVar.DocumentsPath);
                        FileOperate.CreateDir(SysVar.DocumentsPath);
                        LogOperate.WriteLog("创建文件夹结束：" + SysVar.DocumentsPath);
                        CopyTemplate(SysVar.AppPath + @"Data", SysVar.DocumentsPath + @"Data");
                        CreatEDI(sCv);
                        LogOperate.WriteLog("版本不对, 重新复制打印模板文件");
                    }
                }
            }
        }
        /// <summary>
        /// 根据Key返回值
        /// </summary>
        /// <param name="aStr"></param>
        /// <param name="aKey"></param>
        /// <returns></returns>
        public static string GetValues(string[] aStr, string aKey)
        {
            // Finds the first element containing the key, ignoring case, and returns the text
            // after the key and one separator character. Example: {"a=1","docid=42"} with key
            // "docId" gives "42". With no match the result is "".
            int index = -1;
            int tmpIndex = -1;
            for (int i = 0; i < aStr.Length; i++)
            {
                tmpIndex = aStr[i].ToLower().IndexOf(aKey.ToLower());
                if (tmpIndex > -1)
                {
                    index = i;
                    break;
                }
            }
            if (index > -1 && tmpIndex > -1)
                return aStr[index].Substring(tmpIndex + aKey.Length + 1, aStr[index].Length - tmpIndex - aKey.Length - 1);
            else
                return "";
        }
        /// <summary>
        /// 返回报表提示参数
        /// </summary>
        /// <param name="aDataUrl"></param>
        /// <returns></returns>
        public static string SetShowRptParams(string aDataUrl)
        {
            string tmpStr = aDataUrl;
            return "";
        }
        /// <summary>
        /// 初始化Master参数
        /// </summary>
        /// <returns></returns>
        public static void SetMasterParamFromXML(DataTable dt)
        {
            try
            {
                LogOperate.WriteLog("格式化 XML 表document 中传入的参数 Begin");
                // Only the first row is used; an empty table throws, and the catch logs it,
                // leaving every field unchanged.
                DataRow dr = dt.Rows[0];
                foreach (DataColumn dc in dt.Columns)
                {
                    // Each column name is passed to SetMasterParam; names it does not know are
                    // ignored.
                    SetMasterParam(dc.ColumnName, dr);
                }
                // An empty type becomes "eCo" for eco documents. Otherwise it becomes FX or CO by
                // DataType, since an empty string falls to the default case.
                if (FZCoasCoType.Length == 0)
                {
                    if (FIsEco) FZCoasCoType = "eCo";
                    else
                    {
                        switch (FZCoasCoType)
                        {
                            case "IV":
                            case "PK":
                            case "SD":
                                break;
                            default:
                                if (DataType.ToUpper() == "FX")
                                {
                                    FZCoasCoType = "FX";
                                }
                                else
                                {
                                    FZCoasCoType = "CO";
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // IV, PK and SD are kept; any other value, including "eCo" set by
                    // SetMasterParam, becomes FX when DataType is FX and CO otherwise.
                    switch (FZCoasCoType)
                    {
                        case "IV":
                        case "PK":
                        case "SD":
                            break;
                        default:
                            if (DataType.ToUpper() == "FX")
                            {
                                FZCoasCoType = "FX";
                            }
                            else
                            {
                                FZCoasCoType = "CO";
                            }
                            break;
                    }
                }
            }
            catch(Exception ee) { LogOperate.WriteLog("SetMasterParamFromXML：" + ee.Message); }
        }
        /// <summary>
        /// 设置Master参数
        /// </summary>
        /// <returns></returns>
        private static void SetMasterParam(string aFieldName, DataRow dr)
        {
            // Column names are matched case-insensitively to the static fields they set.
            switch (aFieldName.ToLower())
            {
                case "doctypecode":
                    FZCoasCoType = DataConvert.GetString(dr[aFieldName]).Trim();
                    // The "eCo" set here is non-empty, so SetMasterParamFromXML then maps it to CO
                    // or FX.
                    if (FZCoasCoType.Length == 0 && FIsEco) FZCoasCoType = "eCo";
                    break;
                case "printer":
                    FPrinter = DataConvert.GetString(dr[aFieldName]).Trim();
                    break;
                case "coid": FCoID = DataConvert.GetInt(dr[aFieldName]); break;
                case "ccpitcode": FCcpitCode = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "senderid": FCompCode = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                // Eco documents always use print mode 1, whatever the column holds.
                case "printmode": FPrintMode = DataConvert.GetInt(dr[aFieldName]); if (FIsEco && FPrintMode != 1) FPrintMode = 1; break;
                case "completeprinturl": FCompletePrintUrl = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "printercheckurl": FPrinterCheckUrl = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "doantiurl": FDoAntiUrl = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "printuser": FPrintUser = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "ecoown": FeCoOwn = DataConvert.GetInt(dr[aFieldName]); break;
                case "ecoprintmode": FeCOPrintMode = DataConvert.GetInt(dr[aFieldName]); break;
                case "applicationno": FApplicationNo = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "commercialinvoiceno": FInvNo = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "ecocopycount": FeCOCopyCount = DataConvert.GetInt(dr[aFieldName]); break;
                case "ecooriginalcount": FeCOOriginalCount = DataConvert.GetInt(dr[aFieldName]); break;
                case "ecoremark": FeCORemark = DataConvert.GetString(dr[aFieldName]).Trim(); break;
                case "printenabled": PrintEnabled = (dr[aFieldName].ToString().Trim() == "0"?false:true); break;
                case "applicantsign": ApplicantSign = dr[aFieldName].ToString(); break;
                case "recipientid": RecipientID = dr[aFieldName].ToString(); break;
                case "fobvalue": FOB_Value = dr[aFieldName].ToString(); break;
                case "specialtermsbefore":
                    try
                    {
                        // bool.Parse accepts only "true" or "false" in any case; "1", empty text
                        // or anything else throws and gives false.
                        SpecialTermsBefore = bool.Parse(dr[aFieldName].ToString());
                    }
                    catch { SpecialTermsBefore = false; }
                    break;
            }
        }

        /// <summary>
        /// 得到打印机信息
        /// </summary>
        /// <param name="aPrinterName"></param>
        /// <param name="aDriverName"></param>
        /// <returns></returns>
        public static string GetPrinterDriverFromReg(string aPrinterName, ref string aDriverName)
        {
            // Reads the Printer Driver value from the HKLM printers key and returns it through
            // aDriverName. The method returns "" on success and an error text when the value is
            // missing or the read throws.
            string tmpKey = @"System\CurrentControlSet\Control\Print\Printers\" + aPrinterName;
            try
            {
                aDriverName = RegisterTool.GetRegistryValue(RegisterTool.RegisterKeyType.HKEY_LOCAL_MACHINE, tmpKey, "Printer Driver");
                if (aDriverName == null)
                {
                    return "从注册表读取打印机驱动程序失败";
                }
            }
            catch (Exception ee) { return "从注册表读取打印机驱动程序失败" + ee.Message; }
            return "";
        }

        /// <summary>
        /// 得到打印机信息
        /// </summary>
        /// <param name="aPrinterName"></param>
        /// <param name="aPrinterDriver"></param>
        /// <returns></returns>
        public static string GetPrinterDriverName(string aPrinterName, ref string aPrinterDriver)
        {
            // Delegates to PrinterAPI with the same contract: the driver name goes out through the
            // ref argument.
            return PrinterAPI.GetPrinterDriverName(aPrinterName, ref aPrinterDriver);
        }

        public static string CcpitPrinterCheck(string aPrinterDriver)
        {
            return "";
        }

        /// <summary>
        /// 得到单证复印件版本号
        /// </summary>
        /// <returns></returns>
        public static string GetCopyVer()
        {
            // Reads the template copy version from a fixed HKLM software key; a missing or empty
            // value, or a failed read, gives "0".
            string tmpKey = @"Software\MIVATIX";
            string tmpValue = "";
            try
            {
                tmpValue = RegisterTool.GetRegistryValue(RegisterTool.RegisterKeyType.HKEY_LOCAL_MACHINE, tmpKey, "CopyVer_zForm");
                if (tmpValue == null || tmpValue == "")
                {
                    tmpValue = "0";
                }
            }
            catch (Exception)
            {
            }
            if (tmpValue.Length == 0) tmpValue = "0";
            return tmpValue;
        }

        /// <summary>
        /// 设置单证复印模型
        /// </summary>
        /// <param name="aParam"></param>
        /// <returns></returns>
        internal static void SetCoPrintModel(ref Hashtable aParam, DataSet ds)
        {
            // Fills the option table from the EDI.XML section named by FZCoasCoType, with some
            // options taken from the FX section when DataType is FX. Every key is added with Add
            // once, after Clear.
            string ediXML = System.Windows.Forms.Application.StartupPath + @"\EDI.XML";
            XMLClass xmlClass = new XMLClass(ediXML);
            if (DataType.ToUpper() == "FX")
            {
                FConModal = xmlClass.GetNodeValueBool("FX", "ConModal");
            }
            else
            {
                FConModal = xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal");
            }
            aParam.Clear();
            // Eco documents get the string "13" as AInvNoWrap; all others get the integer
            // InvNoWrap from EDI.XML, so readers must handle both types.
            if (FIsEco) aParam.Add("AInvNoWrap", "13");
            else aParam.Add("AInvNoWrap", xmlClass.GetNodeValueInt(FZCoasCoType, "InvNoWrap"));
            // Invoices read ConModal_INV (default true) and store it in FConModal as well as in
            // AConModal; every other type reads the section's ConModal.
            if (FZCoasCoType.ToUpper() == "IV")
            {
                FConModal = xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal_INV", true);
                aParam.Add("AConModal", FConModal);
            }
            else
            {
                if (FZCoasCoType.ToUpper() == "FX")
                {
                    switch (AVer)
                    {
                        case "15":
                            aParam.Add("AConModal", xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal"));
                            break;
                        default:
                            aParam.Add("AConModal", xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal"));
                            break;
                    }
                }
                else
                {
                    aParam.Add("AConModal", xmlClass.GetNodeValueBool(FZCoasCoType, "ConModal"));
                }
            }
            aParam.Add("APrintEmptyMark", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintEmptyMark", false));
            if (FZCoasCoType.ToUpper() == "FX12")
            {
                aParam.Add("AMarkMode", true);
            }
            else
            {
                if (DataType.ToUpper() == "FX")
                {
                    aParam.Add("AMarkMode", xmlClass.GetNodeValueBool("FX", "CoMarkMode", false));
                }
                else
                {
                    aParam.Add("AMarkMode", xmlClass.GetNodeValueBool(FZCoasCoType, "CoMarkMode", false));
                }
            }
            aParam.Add("ACOPrintOnTop", xmlClass.GetNodeValueBool(FZCoasCoType, "COPrintOnTop", false));
            aParam.Add("ACOPrintDupHS", xmlClass.GetNodeValueBool(FZCoasCoType, "COPrintDupHS"));
            if (DataType.ToUpper() == "FX")
            {
                aParam.Add("APrintCoNo", xmlClass.GetNodeValueBool("FX", "PrintCoNo", true));
            }
            else
            {
                aParam.Add("APrintCoNo", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintCoNo", true));
            }
            // AReCreateHeigh is only present for FX data, with a default of 410.
            if (DataType.ToUpper() == "FX")
            {
                aParam.Add("AReCreateHeigh", xmlClass.GetNodeValueInt("FX", "ReCreateHeigh", 410));
            }
            aParam.Add("APrintSign", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintSign", false));
            aParam.Add("APrintExporter", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintExporter", false));
            aParam.Add("APrintPrintNo", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintPrintNo", true));
            // An empty DataType reads CompanyDeclare from the FX section.
            if (DataType.ToUpper() == "")
            {
                aParam.Add("ACompanyDeclare", xmlClass.GetNodeValueBool("FX", "CompanyDeclare", false));
            }
            else
            {
                aParam.Add("ACompanyDeclare", xmlClass.GetNodeValueBool(FZCoasCoType, "CompanyDeclare", false));
            }
            aParam.Add("APrintCurrency", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintCurrency", true));
            aParam.Add("APrintUnit", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintUnit", false));
            aParam.Add("AVMarkMode", xmlClass.GetNodeValueBool(FZCoasCoType, "VMarkMode", false));
            aParam.Add("APrintUp", xmlClass.GetNodeValueBool(FZCoasCoType, "PrintUp", false));
            // ZCoasCoType is true for any type except the literal "0".
            if (FZCoasCoType != "0") aParam.Add("ZCoasCoType", true);
            else aParam.Add("ZCoasCoType", false);
            // Zero unless SetReportData measured at least one Mark.
            aParam.Add("Mark_DBMaxLength", FMaxMarkWidth);
            aParam.Add("IsEcoClient", true);
            aParam.Add("IsTaoda", IsTaoda);
            aParam.Add("Platform", "S");
            aParam.Add("IsCopy", false);
            xmlClass.SaveXml();
            // A null dataset adds no data-dependent keys and leaves IsPrintEco unchanged.
            if (ds != null)
            {
                // IsHasMarkPic and bHasMarkPic are set only when the mark-picture table exists.
                if (ds.Tables.IndexOf("zForm_MarkPicture") != -1)
                {
                    if (ds.Tables["zForm_MarkPicture"].Rows.Count > 0)
                    {
                        bHasMarkPic = true;
                        aParam.Add("IsHasMarkPic", true);
                    }
                    else
                    {
                        bHasMarkPic = false;
                        aParam.Add("IsHasMarkPic", false);
                    }

                }
                // IsCmdtEmpty is derived from the row count of dtDocument.
                if (ds.Tables["dtDocument"].Rows.Count == 0) aParam.Add("IsCmdtEmpty", true);
                else aParam.Add("IsCmdtEmpty", false);
                // Needs the dtMark table added by SetReportData; without it, the indexer returns
                // null and the row count throws to the caller's catch.
                if (ds.Tables["dtMark"].Rows.Count == 0) aParam.Add("IsMarkEmpty", true);
                else aParam.Add("IsMarkEmpty", false);
                if (ds.Tables["dtDocument"].Rows.Count > 0)
                {
                    // IsPrintEco comes from the IsPrintEco column when it exists. Otherwise it is
                    // true only for zcoas_print or a null PrintType.
                    if (ds.Tables["dtDocument"].Columns.IndexOf("IsPrintEco") > -1)
                    {
                        if (ds.Tables["dtDocument"].Rows[0]["IsPrintEco"].ToString().ToLower() == "true")
                            IsPrintEco = true;
                        else
                            IsPrintEco = false;
                    }
                    else
                    {
                        if (PrintType == "zcoas_print" || PrintType==null)
                            IsPrintEco = true;
                        else
                            IsPrintEco = false;
                    }
                }
                else
                {
                    IsPrintEco = false;
                }
            }

        }

        public static void DownloadXml_Exited(object sender, PrcExitEventArgs e)
        {
            try
            {
                // Closes the whole application once the process it watches has exited; any
                // exception is swallowed.
                sender = null;
                Application.Exit();
                return;
            }
            catch { }
            
        }
        #region 关于打印相关的方法
        /// <summary>
        /// 把以毫米为单位的值转成以像素为单位的值
        /// </summary>
        /// <param name="length">要转换的值</param>
        /// <returns></returns>
        public static float MillimetersToPixelsWidth(float length)
        {
            // Takes the display's width in millimetres and in pixels and scales by pixels per
            // millimetre. Example: 1920 px over 508 mm is about 3.78 px/mm, so 10 mm gives about
            // 37.8 px.
            Panel panFor = new Panel();
            Graphics g = panFor.CreateGraphics();
            IntPtr hPanelForm = g.GetHdc();
            int HORZSIZE = GetDeviceCaps(hPanelForm, 4);
            int HORZRES = GetDeviceCaps(hPanelForm, 8);
            g.ReleaseHdc(hPanelForm);
            return (HORZRES / (float)HORZSIZE) * length;
        }

        /// <summary>
        /// 把像素转换为毫米
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static float PixelsToMillimetersWidth(float length)
        {
            // Inverse of MillimetersToPixelsWidth: with 3.78 px/mm, 37.8 px gives 10 mm.
            Panel panFor = new Panel();
            Graphics g = panFor.CreateGraphics();
            IntPtr hPanelForm = g.GetHdc();
            int HORZSIZE = GetDeviceCaps(hPanelForm, 4);
            int HORZRES = GetDeviceCaps(hPanelForm, 8);
            g.ReleaseHdc(hPanelForm);
            return length / (HORZRES / (float)HORZSIZE);
        }
        /// <summary>
        /// 根据指定字体和文本内容获取文本在指定字体下所占用的宽度。
        /// </summary>
        /// <param name="aText">文本。</param>
        /// <param name="aFont">字体。</param>
        /// <returns>字宽度。</returns>
        public static decimal GetTextWidth(string aText, Font aFont)
        {
            // A null font is replaced by 8pt Arial. The font is disposed in finally, including one
            // passed in by the caller, so the caller must not use it afterwards.
            if (aFont == null)
                aFont = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point, 134);
            TextBox textBox = new TextBox();
            Graphics g = textBox.CreateGraphics();
            try
            {
                string tmpText = aText.Trim();
                // With a millimetre page unit, MeasureString returns the trimmed text's width in
                // millimetres.
                g.PageUnit = GraphicsUnit.Millimeter;
                SizeF sz = g.MeasureString(tmpText, aFont);
                return DataConvert.GetDecimal(sz.Width);
            }
            finally
            {
                g.Dispose();
                textBox.Dispose();
                aFont.Dispose();
            }
        }
        /// <summary>
        /// 根据文本内容获取文本在指定字体下所占用的宽度。
        /// 字体固定为：8号Arial。
        /// </summary>
        /// <param name="aText">文本。</param>
        /// <returns>字宽度。</returns>
        public static decimal GetTextWidth(string aText)
        {
            // Same measurement as the two-argument overload with the fixed 8pt Arial font, taking
            // only the width.
            return DataConvert.GetDecimal(GetTextSizeF(aText).Width);
        }


        /// <summary>
        /// 根据文本内容获取文本在指定字体下所占用的宽度。
        /// 字体固定为：8号Arial。
        /// </summary>
        /// <param name="aText">文本。</param>
        /// <returns>字宽度。</returns>
        public static SizeF GetTextSizeF(string aText)
        {
            // A new font is created for each call and disposed with the graphics and the text box.
            Font font = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point, 134);
            TextBox textBox = new TextBox();
            Graphics g = textBox.CreateGraphics();
            try
            {
                string tmpText = aText.Trim();
                g.PageUnit = GraphicsUnit.Millimeter;
                SizeF sz = g.MeasureString(tmpText, font);
                return sz;
            }
            finally
            {
                g.Dispose();
                textBox.Dispose();
                font.Dispose();
            }
        }

        #region Copy ZFormPrint文件夹下的文件和文件夹到/我的文档/MIVATIX/ZFormPrint/ bin文件夹下的文件和文件夹
        /// <summary>
        /// 复制目录
        /// </summary>
        /// <param name="pSource"> 源目录 </param>
        /// <param name="pDestination"> 目标目录   </param>
        internal static void CopyTemplate(string pSource, string pDestination)
        {
            // Copies the whole template folder tree to the destination through FileOperate.
            FileOperate.CopyFolderTo(pSource, pDestination);
        }
        #endregion

        #region 创建EDI.XML文件，模板的版本
        /// <summary>
        /// 创建EDI.XML记录目前打印模板的版本
        /// </summary>
        internal static void CreatEDI(string pVer)
        {
            // Writes the version into the CV/ver node that GetEDIv reads, so SetPrintTemplate sees
            // matching versions on the next call.
            string ediXML = System.Windows.Forms.Application.StartupPath + @"\EDI.XML";
            XMLClass xmlClass = new XMLClass(ediXML);
            xmlClass.SetNodeValue("CV", "ver", pVer);
            xmlClass.SaveXml();
        }
        #endregion
        #region 获取EDI.XML文件版本
        /// <summary>
        /// 获取EDI.XML文件版本
        /// </summary>
        internal static string GetEDIv()
        {
            string ediXML = System.Windows.Forms.Application.StartupPath + @"\EDI.XML";
            XMLClass xmlClass = new XMLClass(ediXML);
            // Missing or empty values give "0"; a missing registry value also gives "0", so in
            // that case no refresh happens.
            string iniVersion = xmlClass.GetNodeValue("CV", "ver", "0");
            if (iniVersion.Length == 0) iniVersion = "0";
            return iniVersion;
        }
        #endregion
        /// <summary>
        /// Versions cached by SetPrintTemplate for its comparison and logging.
        /// </summary>
        internal static string sCv = "";
        internal static string sIniVersion = "";
        #endregion

        /// <summary>
        /// Set by SetCoPrintModel only when the mark-picture table exists; otherwise it keeps its
        /// previous value.
        /// </summary>
        public static bool bHasMarkPic = false;
    }
    #endregion

}
