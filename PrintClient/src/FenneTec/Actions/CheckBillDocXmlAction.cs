using FenneTec.Interfaces;
using FenneTec.Entities;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FenneTec.Actions
{
    /// <summary>
    /// 高速下载的时候记录
    /// </summary>
    public class CheckBillDocXmlAction : IAction
    {
        #region IAction 成员

        public bool Execute(object oldXml, out object newXml)
        {
            string newBillDocxml = oldXml.ToString();
            newBillDocxml = newBillDocxml.Replace("<document>", "<BillDoc><BillList>");
            newBillDocxml = newBillDocxml.Replace("</document>", "</BillList></BillDoc>");
            newBillDocxml = newBillDocxml.Replace("<bill>", "<Bill>");
            newBillDocxml = newBillDocxml.Replace("</bill>", "<State>等待下载</State><IsPrinting>false</IsPrinting> <IsNoMoney>false</IsNoMoney> <IsError>false</IsError> <MergePDFFile></MergePDFFile> <SortTime></SortTime> <IsStop>false</IsStop> <IsPushToPrinter>false</IsPushToPrinter> <IsPrintAuthError>false</IsPrintAuthError> <IsDeleted>false</IsDeleted> </Bill>");
            newXml = newBillDocxml;
            return true;
        }

        public bool Execute(object obj, out object outObj, out string outobj2)
        {
            outObj = null;
            outobj2 = "";
            return true;
        }

        #endregion
    }
}
