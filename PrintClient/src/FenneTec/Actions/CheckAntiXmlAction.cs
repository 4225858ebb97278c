using System;
using FenneTec.Interfaces;

using System.Xml.Schema;
using System.Xml.Serialization;

namespace FenneTec.Actions
{
    public class CheckAntiXmlAction : IAction
    {

        #region IAction 成员
        /// <summary>
        /// 转换Anti的XML节点名称
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="outObj"></param>
        /// <returns></returns>
        public bool Execute(object obj, out object outObj)
        {
            string pXml = obj.ToString();
            if (!pXml.Contains("issu"))
                pXml = pXml.Replace("</document>", "<Issu><Keyword>后发证章</Keyword><Version></Version><FilePath></FilePath></Issu></document>");

            pXml = pXml.Replace("document>", "Anti>");
            pXml = pXml.Replace("ftp>", "Ftp>");
            pXml = pXml.Replace("user>", "User>");
            pXml = pXml.Replace("ftphost>", "FtpHost>");
            pXml = pXml.Replace("ftpport>", "FtpPort>");
            pXml = pXml.Replace("pwd>", "Password>");
            pXml = pXml.Replace("antipdf>", "AntiPdf>");
            pXml = pXml.Replace("keyword>", "Keyword>");
            pXml = pXml.Replace("version>", "Version>");
            pXml = pXml.Replace("filePath>", "FilePath>");
            pXml = pXml.Replace("bgoriginal>", "BgOriginal>");
            pXml = pXml.Replace("bgcopy>", "BgCopy>");
            pXml = pXml.Replace("comp>", "Comp>");
            pXml = pXml.Replace("compsign>", "CompSign>");
            pXml = pXml.Replace("ccpit>", "Ccpit>");
            pXml = pXml.Replace("ccpitsign>", "CcpitSign>");
            pXml = pXml.Replace("issu>", "Issu>");
            pXml = pXml.Replace("icc>", "Icc>");
            pXml = pXml.Replace("cancel>", "Cancel>");
            pXml = pXml.Replace("coc>", "Coc>");
            pXml = pXml.Replace("bgattach>", "BgAttach>");
            pXml = pXml.Replace("qrcode>", "QrCode>");
            pXml = pXml.Replace("qrcode2>", "QrCodeSecond>");

            outObj = pXml;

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
