/*
 * Asks a remote SOAP service for a check value keyed by the printer name. When the service answers
 * with a non-empty value, it reports that printer name as the result. Execute takes the service
 * URL from obj and applies the shared proxy when ProxyService enables it. It picks the name by
 * Program.PrintEngine: for "PDFC" it uses the PD attribute of Program.printMsgForm.XN_ECO with
 * spaces turned into underscores, otherwise SystemVar.PrinterDriverName. Each lookup is retried
 * with a 500 ms pause, and every failure path ends with output null and a false return.
 */
using System;
using MivaTix.Print.Services.AntiPdfServiceReference;
using System.Runtime.InteropServices;
using FenneTec.Entities;
using MivaTix.Monitor.GetPCInformation;

namespace FenneTec.Actions
{
    public class CheckPrinterAction : Interfaces.IAction
    {
        #region IAction 成员

        [DllImport("winspool.drv")]
        public static extern bool SetDefaultPrinter(string Name);
        /// <summary>
        /// obj is read as the service address through ToString. On success, output holds the
        /// printer name that was sent to the service, not the value the service returned.
        /// </summary>
        public bool Execute(object obj, out object output)
        {
            output = "";
            try
            {
                // Stays null when every attempt fails, which makes the check at the end return
                // false.
                string pcheck = null;
                using (MivaTix.Print.Services.AntiPdfServiceReference.AntiPdfSvc svc = new MivaTix.Print.Services.AntiPdfServiceReference.AntiPdfSvc())
                {

                    try
                    {
                        // A null obj throws here; the inner catch logs it and the method returns
                        // false.
                        svc.Url = obj.ToString();
                        if (ProxyService.ProxyEnable)
                        {
                            svc.Proxy = ProxyService.CurrentProxy;
                        }
                        if (Program.PrintEngine == "PDFC")
                        {
                            int i = 0;
                            while (true)
                            {
                                try
                                {
                                    pcheck = svc.PrinterCheckValue(Program.printMsgForm.XN_ECO.Attributes["PD"].Value.ToString().Replace(" ", "_"));
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    i++;
                                    // i reaches 4 on the fourth failure, so the call is tried at
                                    // most four times, with three 500 ms pauses, before the error
                                    // is logged and the loop gives up.
                                    if (i > 3)
                                    {
                                        LogOperate.WriteLog("读取打印机配置的防伪码报错：" + ex.Message);
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                        }
                        else
                        {
                            int i = 0;
                            while (true)
                            {
                                try
                                {
                                    pcheck = svc.PrinterCheckValue(SystemVar.PrinterDriverName);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    i++;
                                    if (i > 3)
                                    {
                                        LogOperate.WriteLog("检测服务器上的打印机配置报错：" + ex.Message);
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Handles failures outside the retry loops, such as setting the URL or the
                        // proxy; for SOAP faults the actor and detail are logged as well.
                        System.Web.Services.Protocols.SoapException soapit = ex as System.Web.Services.Protocols.SoapException;
                        if (soapit != null)
                            LogOperate.WriteLog("AntiPdfSvc服务出错:" + soapit.Actor + "||" + soapit.Detail.InnerText + "||" + soapit.Message);
                        svc.Dispose();
                        LogOperate.WriteLog("打印机不符合规格, 检测打印机出错：" + ex.Message);
                        LogOperate.WriteLog("访问地址：" + svc.Url);
                    }
                }
                // Any non-empty answer counts as a pass; its content is not compared with
                // anything.
                if (!string.IsNullOrEmpty(pcheck))
                {
                    if (Program.PrintEngine == "PDFC")
                    { output = Program.printMsgForm.XN_ECO.Attributes["PD"].Value.ToString().Replace(" ", "_"); }
                    else
                    {
                        output = SystemVar.PrinterDriverName;
                    }
                    return true;
                }
                else
                {
                    output = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                output = null;
                return false;
            }
        }
        /// <summary>
        /// Returns a fixed printer name in the underscore form that Execute sends for the PDFC
        /// engine.
        /// </summary>
        public static string Test()
        {
            return "HP_LaserJet_200_color_M251_PCL_6";
        }
        /// <summary>
        /// Does no check: always returns true with outObj null and outobj2 empty.
        /// </summary>
        public bool Execute(object obj, out object outObj, out string outobj2)
        {
            outObj = null;
            outobj2 = "";
            return true;
        }

        #endregion
    }
}
