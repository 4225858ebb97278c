/*
 * Holds one bill record read or written through XmlSerializer, appearing as an item of
 * BillDoc.BillList. Every data member is a public string field mapped by XmlElement to an element
 * of the same name, so counts and 1/0 flags arrive as text that callers must parse. Bills can be
 * sorted because CompareTo orders them by the text of SortTime.
 */
using System;
using System.Xml.Serialization;

namespace FenneTec.Entities
{
    /// <summary>
    /// Implements the non-generic IComparable, which List&lt;Bill&gt;.Sort() and Array.Sort use
    /// through Comparer&lt;Bill&gt;.Default when no comparer is given.
    /// </summary>
    public class Bill:IComparable 
    {
        //票据标识
        [XmlElement("SerialNo")]
        public string SerialNo;
         //公司ID
        [XmlElement("CoID")]
        public string CoID;
        
        //开票软件(WB_XZFPCF)
        [XmlElement("Zform_Id")]
        public string Zform_Id;

        //财政部ID
        [XmlElement("CcpitCode")]
        public string CcpitCode;

        //公司代码，与新版eco客户端匹配的唯一标识
        [XmlElement("CompCode")]
        public string CompCode;
        //打印授权公司名称
        [XmlElement("CompName")]
        public string CompName;


        //最后一位操作人员
        [XmlElement("PrintUser")]
         public string PrintUser;
        //正常打印、测试打印
        [XmlElement("PrintMode")]
         public string PrintMode;
        

        //UBO类型 0未购买eco 0.17.0（老版本） 0.17.1（新版本） 默认为空
         [XmlElement("eCOOwn")]
        public string eCOOwn;

         //1 需要eco打印 0不需要eco
         [XmlElement("eCOPrintMode")]
         public string eCOPrintMode;
         
         //eco打印份数
         [XmlElement("eCOCopyCount")]
         public string eCOCopyCount;

         //eco原单条数
         [XmlElement("eCOOriginalCount")]
         public string eCOOriginalCount;

         //打印机状态检查地址
         [XmlElement("PrinterCheckUrl")]
         public string PrinterCheckUrl;

         //打印防伪地址
         [XmlElement("DoAntiUrl")]
         public string DoAntiUrl;

         //打印完成地址
         [XmlElement("CompletePrintUrl")]
         public string CompletePrintUrl;

         /// <summary>
         /// 章模板类型
         /// </summary>
         [XmlElement("CCOIC_Stamp")]
         public string CCOIC_Stamp;

         /// <summary>
         /// 卖方公司代码
         /// </summary>
        [XmlElement("SenderID")]
         public string SenderID;

         #region 字段预留
         /// <summary>
         /// 省网票据代码
         /// </summary>
        [XmlElement("InvoiceNo")]
         public string InvoiceNo;

         /// <summary>
         /// eco服务器端打印号
         /// </summary>
         [XmlElement("ECOPrintNo")]
         public string ECOPrintNo;

         /// <summary>
         /// 开票用户名
         /// </summary>
         [XmlElement("ECOPrintUser")]
         public string ECOPrintUser;

         /// <summary>
         ///  1已打印完成  0未打印完成
         /// </summary>
        [XmlElement("ECOPrintStatus")]
         public string ECOPrintStatus;

         /// <summary>
         /// XmlSerializer only copies text into these status members, so an element missing from
         /// the XML leaves its field null rather than "0".
         /// </summary>
         [XmlElement("State")]
         public string State;

         /// <summary>
         /// 1正在打印  0未开始打印
         /// </summary>
        [XmlElement("IsPrinting")]
         public string IsPrinting;

         [XmlElement("IsNoMoney")]
         public string IsNoMoney;

         [XmlElement("IsError")]
         public string IsError;

         /// <summary>
         /// 合并后的PDF文件地址
         /// </summary>
        [XmlElement("MergePDFFile")]
         public string MergePDFFile;

         /// <summary>
         /// 票据排序时间
         /// </summary>
        [XmlElement("SortTime")]
         public string SortTime;

         /// <summary>
         /// 是否终止流程
         /// </summary>
         [XmlElement("IsStop")]
         public string IsStop;

         /// <summary>
         /// 该双击打印机已经推送到窗口打印机队列，需要清理
         /// </summary>
        [XmlElement("IsPushToPrinter")]
         public string IsPushToPrinter;

         /// <summary>
         /// 防伪打印权限失败
         /// </summary>
        [XmlElement("IsPrintAuthError")]
        public string IsPrintAuthError;

         #endregion

        #region 2014-09-29 add need

         /// <summary>
         /// The attribute fixes the element name, so renaming a field here leaves the XML format
         /// unchanged as long as the attribute stays.
         /// </summary>
         [XmlElement("IsDeleted")]
         public string IsDeleted;

         [XmlElement("IsPrintSign")]
         public string IsPrintSign;

         #endregion

        /// <summary>
        /// 开具类型[1 开始始发 2 正票回冲 3 蓝票回冲 4 原票重开]
        /// </summary>
         [XmlElement("Direct")]
         public string Direct;

        /// <summary>
        /// 打印类型[0 开票打印 3 挂失补打 4 失控打印]
        /// </summary>
        [XmlElement("LossCopyPrint")]
         public string LossCopyPrint;

        /// <summary>
        /// 发票代码
        /// </summary>
        [XmlElement("SubTypeCode")]
        public string SubTypeCode;


        /// <summary>
        /// 全部份数
        /// </summary>
        [XmlElement("NewCopyCount")]
        public string NewCopyCount;

        #region IComparable 成员

        /// <summary>
        /// Returns a negative, zero or positive value from a culture-sensitive string comparison of
        /// the two SortTime values, not a comparison of times; if the other bill's SortTime is null
        /// this one sorts after it, while a null SortTime on this bill throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null argument or any object that is not a Bill fails this test and reaches the
            // NotImplementedException.
            if (obj is Bill)
            {
                //按照SortTime 排序
                Bill bill = obj as Bill;
                // Because the comparison is textual, "9" sorts after "10" since '9' follows '1';
                // only fixed-width values keep text order equal to time order.
                return this.SortTime.CompareTo(bill.SortTime);
            }
            else
                throw new NotImplementedException("obj is not a Bill!");
        }

        #endregion
    }
}
