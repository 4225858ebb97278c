using System;
using System.Text;
using FenneTec.Interfaces;
using MivaTix.Print.Services.net.veldafen.fxeco.qa_ws;
using FenneTec.Converters;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Net;
using MivaTix.Monitor.GetPCInformation;

namespace FenneTec.Actions
{
    /// <summary>
    /// 获取Anti的XML数据
    /// </summary>
    public class GetAntiAction : IAction
    {

        #region IAction 成员
        private string _printModel = "";

        /// <summary>
        /// 得到或设置打印模式
        /// </summary>
        public string PrinterModel
        {
            get { return _printModel; }
            set { _printModel = value; }
        }
        public bool Execute(object obj, out object outObj)
        {
            BillPoolItem billPoolItem = (BillPoolItem)obj;
            string doAntiResult = null;
            try
            {
                using (AntiPdfSvc svc = new AntiPdfSvc())
                {
                    try
                    {
                        svc.Url = billPoolItem.BILL.DoAntiUrl;
                        if (ProxyService.ProxyEnable)
                        {
                            svc.Proxy = ProxyService.CurrentProxy;
                        }
                        LogOperate.WriteLog("地址：" + svc.Url + "；参数：" + string.Format("{0},{1},{2},{3},{4},{5}", billPoolItem.BILL.CcpitCode, billPoolItem.BILL.CompCode, billPoolItem.BILL.Zform_Id, billPoolItem.BILL.eCOOwn, billPoolItem.BILL.PrintUser, this.PrinterModel + (Program.PrintEngine == "PDFC" ? Program.OSVersion : "")));
                        if (billPoolItem.BILL.LossCopyPrint == "1")
                        {
                            doAntiResult = svc.DoAntiNoCopy(billPoolItem.BILL.CcpitCode, billPoolItem.BILL.CompCode
                                                    , int.Parse(billPoolItem.BILL.Zform_Id), int.Parse(billPoolItem.BILL.eCOOwn), billPoolItem.BILL.PrintUser, this.PrinterModel + (Program.PrintEngine == "PDFC" ? Program.OSVersion : ""));//get the file ...  

                        }
                        else
                        {
                            if (Convert.ToInt32( billPoolItem.BILL.eCOOriginalCount) == 0)
                            {
                                try
                                {
                                    doAntiResult = svc.DoAntiCopy(billPoolItem.BILL.CcpitCode, billPoolItem.BILL.CompCode
                                       , int.Parse(billPoolItem.BILL.Zform_Id), int.Parse(billPoolItem.BILL.eCOOwn), billPoolItem.BILL.PrintUser, this.PrinterModel + (Program.PrintEngine == "PDFC" ? Program.OSVersion : ""));//get the file ...                                   
                                }
                                catch (Exception DoAntiCopyex)
                                {
                                    Program.printMsgForm.Invoke(new MethodInvoker(delegate
                                       {

                                           Program.printMsgForm.TSSL_ICO.Image = Program.printMsgForm.imageList1.Images[1];
                                           Program.printMsgForm.TSSL_FileName.Text = DoAntiCopyex.Message;
                                           LogOperate.WriteLog("DoAntiCopy:" + DoAntiCopyex.Message);
                                       }));
                                }

                            }
                            else
                            {
                                try
                                {
                                    doAntiResult = svc.DoAnti(billPoolItem.BILL.CcpitCode, billPoolItem.BILL.CompCode
                                                   , int.Parse(billPoolItem.BILL.Zform_Id), int.Parse(billPoolItem.BILL.eCOOwn), billPoolItem.BILL.PrintUser, this.PrinterModel + (Program.PrintEngine == "PDFC" ? Program.OSVersion : ""));//get the file ...  
                                }
                                catch (System.Net.WebException webex)
                                {
                                    Program.printMsgForm.Invoke(new MethodInvoker(delegate
                                    {
                                        Program.printMsgForm.TSSL_ICO.Image = Program.printMsgForm.imageList1.Images[1];
                                        Program.printMsgForm.TSSL_FileName.Text = webex.Message;
                                    }));
                                    LogOperate.WriteLog("DoAnti WebException：" + webex.Message);
                                }
                                catch (Exception DoAntiex)
                                {
                                    Program.printMsgForm.Invoke(new MethodInvoker(delegate
                                       {
                                           Program.printMsgForm.TSSL_ICO.Image = Program.printMsgForm.imageList1.Images[1];
                                           Program.printMsgForm.TSSL_FileName.Text = DoAntiex.Message;
                                           LogOperate.WriteLog("DoAnti:" + DoAntiex.Message);
                                       }));
                                    LogOperate.WriteLog("DoAnti Exception：" + DoAntiex.Message);
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        SoapException soapEx1 = ex as SoapException;

                        LogOperate.WriteLog("GetBill-DoAnti:" + ex.Message);
                        svc.Dispose();
                        throw ex;
                    }
                }
                if (doAntiResult != null)
                {
                    try
                    {
                        //取出密文

                        int Idex1 = doAntiResult.IndexOf("<");
                        int Idex2 = doAntiResult.IndexOf(">");
                        string Cryp1 = doAntiResult.Substring(Idex1 + 1, Idex2 - 1);
                        FenneTec.Encryption.Decryption DecryCode = new Encryption.Decryption();  //key值可用作密码保护
                        string pwd = DecryCode.UncrypKey(Cryp1, "DECRYPTION_KEY_PLACEHOLDER");
                        //存储系统中的解密密码，以备后续解析使用
                        Encryption.CryptoSession.Add(billPoolItem.BILL.CoID, pwd);
                        //获得密文
                        string strDeCode = DecryCode.UncrypKey(doAntiResult.Substring(Idex2 + 1, doAntiResult.Length - Idex2 - 1), pwd); //解密后的明文信息
                        if (!string.IsNullOrEmpty(strDeCode))
                        {
                            object obj1 = "";
                            CheckAntiXmlAction CheckAntiXmlAction = new CheckAntiXmlAction();
                            bool boolxl = CheckAntiXmlAction.Execute(strDeCode, out obj1);
                            AntiConverter conver = new AntiConverter();
                            FenneTec.Entities.Anti anti = conver.Deserialize(System.Text.Encoding.UTF8.GetBytes(obj1.ToString()));
                            outObj = anti;
                            return true;
                        }
                        else
                        {
                            outObj = null;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.UpdateState("解析失败", billPoolItem);
                        outObj = null;
                        LogOperate.WriteLog("GetAntiAction Error securityData != null:" + ex.Message);
                        return false;
                    }
                }
                else
                {
                    outObj = null;
                    return false;
                }

            }
            catch (Exception ex)
            {
                string strInfo = "获取Anti的xml数据出错：" + ex.Message;
                if (doAntiResult != null) strInfo = strInfo + ", 返回字符：" + doAntiResult.ToString();
                LogOperate.WriteLog(strInfo);
                outObj = null;
                return false;
            }
        }

        public bool Execute(object obj, out object outObj,out string outobj2)
        {
            outObj = null;
            outobj2 = "";
            return true;
        }

        #endregion
    }
}
