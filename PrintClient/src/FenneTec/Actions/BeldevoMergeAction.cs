using FenneTec.Interfaces;
using System;
using System.Configuration;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using FenneTec.Converters;
using FenneTec.Entities;
using iTextSharp.text;
using iTextSharp.text.pdf;
using FenneTec.Encryption;

namespace FenneTec.Actions
{
    /// <summary>
    /// 合并方正
    /// </summary>
    public class BeldevoMergeAction : IAction
    {
        #region

        public bool Execute(object aBeldevoRule, out object errMsg)
        {
            errMsg = null;
            return false;
        }

        private int _mergeFilePageCount = 0;
        /// <summary>
        /// 合并规则，返回新的的规则，需要移除PageList、FileList节点
        /// </summary>
        /// <returns></returns>
        public bool Execute(object aBeldevoRule, out object errMsg, out string Password)
        {
            bool blnResult = false;
            errMsg = "";
            Password = "";

            try
            {
                //检查规则是否我需要的格式 ;
                if (aBeldevoRule is FenneTec.Entities.PMConfigs)
                {
                    string sBeldevoRule = generalNewBeldevoRuleXml(aBeldevoRule as PMConfigs, EcoCopyCount);

                    string tmpvv = "ZOOM" + "";
                    string savename1 = "";
                    XmlDocument tmp_xmld = new XmlDocument();
                    tmp_xmld.LoadXml(sBeldevoRule);
                    XmlNode tmp_xmln = tmp_xmld.SelectSingleNode("/PMConfigs/Output");
                    savename1 = Path.GetFileName(tmp_xmln.Attributes["Name"].Value).Split('.')[0];
                    try
                    {
                        tmpvv = "ZOOM" + savename1.Substring(savename1.Length - 6);
                    }
                    catch
                    {
                    }

                    sBeldevoRule = tmp_xmld.InnerXml;
                    sBeldevoRule = sBeldevoRule.Replace("<PageList>", "");
                    sBeldevoRule = sBeldevoRule.Replace("</PageList>", "");
                    sBeldevoRule = sBeldevoRule.Replace("<FileList>", "");
                    sBeldevoRule = sBeldevoRule.Replace("</FileList>", "");

                    string BeldevoXmlKey = ConfigurationManager.AppSettings["BeldevoXmlKey"].ToString();
                    FenneTec.Encryption.Decryption Fde = new FenneTec.Encryption.Decryption();
                    string beldevoXml = Fde.EncrypKey(sBeldevoRule, BeldevoXmlKey);

                    int n = beldevoXml.Length;

                    switch (Program.PrintEngine)
                    {
                        case "Adobe":
                            //使用凡方合并组件
                            int result = FOUNOER.FZ_MergePDFs(beldevoXml, n, BeldevoXmlKey);
                            if (result == 0)
                            {
                                blnResult = true;  //成功
                            }
                            else
                            {
                                //不成功
                                errMsg = FOUNOER.FunderErrorInfo(result);
                                blnResult = false;
                            }

                            break;
                        case "PDFC":
                            PdfReader pdfReader = null;
                            Document doc = new Document();
                            System.IO.Stream stream = new System.IO.FileStream(tmp_xmln.Attributes["Name"].Value, System.IO.FileMode.CreateNew);
                            PdfWriter writer = PdfWriter.GetInstance(doc, stream);
                            writer.SetEncryption(true, tmpvv, tmpvv, PdfWriter.ALLOW_PRINTING);
                            doc.Open();
                            PdfContentByte cb = writer.DirectContent;
                            List<string> pdfMessage = new List<string>();
                            XmlNodeList tmpVLeaves = tmp_xmld.SelectNodes("//OutputPage");
                            foreach (XmlNode node in tmpVLeaves)
                            {
                                doc.NewPage();
                                foreach (XmlNode n1 in node.SelectSingleNode("./FileList").ChildNodes)
                                {
                                    if (File.Exists(n1.Attributes["Name"].Value))
                                    {

                                        try
                                        {
                                            pdfReader = new iTextSharp.text.pdf.PdfReader(n1.Attributes["Name"].Value, System.Text.Encoding.ASCII.GetBytes("PDF_PASSWORD_PLACEHOLDER"));
                                        }
                                        catch (iTextSharp.text.exceptions.BadPasswordException badEx)
                                        {
                                            try
                                            {
                                                pdfReader = new iTextSharp.text.pdf.PdfReader(n1.Attributes["Name"].Value, System.Text.Encoding.Default.GetBytes(""));
                                            }
                                            catch (iTextSharp.text.exceptions.BadPasswordException)
                                            {
                                                pdfReader = new iTextSharp.text.pdf.PdfReader(n1.Attributes["Name"].Value);
                                            }
                                        }

                                        int n2 = pdfReader.NumberOfPages;

                                        PdfImportedPage page = writer.GetImportedPage(pdfReader, int.Parse(n1.Attributes["PageIndex"].Value));
                                        cb.AddTemplate(page, 0, 0);
                                    }
                                }

                            }
                            doc.Close();
                            stream.Close();
                            blnResult = true;
                            break;
                    }
                }
                else
                {
                    errMsg = "合并规则XML不符合约定，不是约定的参数对象";
                    blnResult = false;
                    return blnResult;
                }
            }
            catch (Exception ex)
            {
                errMsg = "方正合并文件失败出现异常，异常原因：" + ex.Message + "\r\n" + (ex.InnerException == null ? "" : ex.InnerException.Message);
                LogOperate.WriteLog(errMsg.ToString());
                blnResult = false;
            }
            return blnResult;
        }


        private string cutStr(string originStr, string beginStr, string endStr)
        {
            string result = "";

            try
            {
                //略去beginStr
                result = originStr.Substring(originStr.IndexOf(beginStr) + beginStr.Length);
                //略去endStr
                result = result.Substring(0, result.IndexOf(endStr));
            }
            catch
            {

            }

            return result.Trim();
        }

        #endregion


        /// <summary>
        /// 合并之后的总共多少页pdf
        /// </summary>
        public int MergeFilePageCount
        {
            get
            {
                return _mergeFilePageCount;
            }
        }



        /// <summary>
        /// 套打份数
        /// </summary>

        private int _ecoCopyCount = 2;
        public int EcoCopyCount
        {
            get { return _ecoCopyCount; }
            set { _ecoCopyCount = value; }
        }

        public string generalNewBeldevoRuleXml(PMConfigs pmConfig, int eCoCopyCount)
        {
            try
            {
                if (eCoCopyCount > 2)
                {
                    int moreCounts = eCoCopyCount - 2;
                    int copyIndex = (pmConfig.PageList.Count / 3);
                    int orginIndex = pmConfig.PageList.Count - copyIndex;
                    List<OutputPage> copyPages = pmConfig.PageList.GetRange(orginIndex, copyIndex);
                    int maxPages = pmConfig.PageList.Count;
                    for (int i = 0; i < moreCounts; i++)
                    {
                        maxPages = pmConfig.PageList.Count;
                        int k = 0;
                        foreach (OutputPage page in copyPages)
                        {
                            OutputPage addpage = page.Clone() as OutputPage;
                            addpage.index = maxPages + k + 1;
                            pmConfig.PageList.Add(addpage);
                            k++;
                        }
                    }
                }
                _mergeFilePageCount = pmConfig.PageList.Count;
                return new BaseConverter().SerializeToString(pmConfig, false);
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("生成PDF generalNewBeldevoRuleXml 出错：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 重新生成方正合并文件规则串
        /// </summary>
        /// <param name="oldRuleXml"></param>
        /// <param name="megerFile"></param>
        /// <returns></returns>
        private string handleNewBeldevoRule(string oldRuleXml, string megerFile, int pdfPageCount, int eCoCopyCount)
        {
            //返回xml文件的位置
            string xmlFileName = megerFile.ToLower().Replace(".pdf", ".xml");
            string xmlTempFileName = megerFile.ToLower().Replace(".pdf", "_1.xml");

            int originpageCount = (pdfPageCount / 3);
            StringBuilder newRuleXml = new StringBuilder();
            newRuleXml.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            newRuleXml.AppendLine("<PMConfigs>");
            newRuleXml.AppendLine(string.Format("<Output Name=\"{0}\" />", megerFile));
            if (originpageCount == 1)
            {
                newRuleXml.AppendLine("<OutputPage index=\"1\">");
                newRuleXml.AppendLine(cutStr(oldRuleXml, "<OutputPage index=\"1\">", "</OutputPage>"));
                newRuleXml.AppendLine("</OutputPage>");
            }
            else
            {
                for (int i = 1; i <= originpageCount; i++)
                {
                    newRuleXml.AppendLine(string.Format("<OutputPage index=\"{0}\">", i));
                    newRuleXml.AppendLine(cutStr(oldRuleXml, string.Format("<OutputPage index=\"{0}\">", i), "</OutputPage>"));
                    newRuleXml.AppendLine("</OutputPage>");
                }
            }

            if (originpageCount == 1)
            {
                for (int i = 1; i <= eCoCopyCount; i++)
                {
                    newRuleXml.AppendLine(string.Format("<OutputPage index=\"{0}\">", i + 1));
                    newRuleXml.AppendLine(cutStr(oldRuleXml, string.Format("<OutputPage index=\"{0}\">", 2), "</OutputPage>"));
                    newRuleXml.AppendLine("</OutputPage>");
                }
            }
            else
            {
                string allCopyPages = "";
                for (int i = 1; i <= originpageCount; i++)
                {
                    allCopyPages = string.Format("<OutputPage index=\"{0}\">", "Page_" + i.ToString() + "{$@%$}");

                    allCopyPages += cutStr(oldRuleXml, string.Format("<OutputPage index=\"{0}\">", i + originpageCount), "</OutputPage>");
                    allCopyPages += "</OutputPage>";
                }

                for (int j = 1; j <= eCoCopyCount; j++)
                {
                    for (int i = 1; i <= originpageCount; i++)
                    {
                        int targetIndex = (j * originpageCount) + i;
                        string copySign = "Page_" + i.ToString() + "{$@%$}";
                        allCopyPages = allCopyPages.Replace(copySign, targetIndex.ToString());
                    }
                }

                newRuleXml.AppendLine(allCopyPages);
            }


            newRuleXml.AppendLine("</PMConfigs>");
            return newRuleXml.ToString();
        }

        public delegate int FZ_MergePDFs(string xml_stream, int xml_len, string key);
    }
}
