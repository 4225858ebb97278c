/*
 * Sends this machine's network adapter address, together with a user name, nation ID, center
 * number and client version, to a web service command named LoginCheckMac. CheckMac takes its
 * inputs from an object array, reads the client version from CodeManager, and sends the request
 * through a proxy when ProxyService enables one. Any failure is logged and the calling thread then
 * pauses.
 */
using System;
using System.Collections.Generic;
using MivaTix.Print.Services.ZForm2ServiceReference;
using MivaTix.Monitor.Common;
using System.Net.NetworkInformation;
using DownloadXml;
using MivaTix.Monitor.Update;
using System.Threading;

namespace MivaTix.Monitor.GetPCInformation
{
    public class LoginFun
    {
        public static void CheckMac(object[] parameters)
        {
            try
            {
                // If the array is null or has fewer than four entries, the method returns without
                // calling the service. The expected order is user name, service URL, nation ID,
                // center number.
                if (parameters == null || parameters.Length < 4)
                {
                    return;
                }

                string userName = parameters[0].ToString();
                string url = parameters[1].ToString();
                string nationID = parameters[2].ToString();
                string centerNo = parameters[3].ToString();
                // This is null when the machine reports no network interfaces.
                string macAddress = GetMacByNetworkInterface(); 
                string version = "";
                try
                {
                    // For example, "Version1.2.3" becomes "1.2.3". If the first lookup throws,
                    // GetVersion is tried instead. An exception from that call reaches the outer
                    // catch.
                    version = CodeManager.GetVersion_xform().Trim().Replace("Version","");
                }
                catch
                {
                    version = CodeManager.GetVersion().Trim().Replace("Version", "");
                }
                RequestCommand request = new RequestCommand();
                request.commandName = "LoginCheckMac";
                // The service URL is not sent; it only sets zfService.Url below.
                object[] parm = { userName, macAddress, nationID, centerNo, version };
                request.parameters = parm;
                ZForm2Service zfService = new ZForm2Service();
                zfService.Url = url;
                // ProxyEnable and CurrentProxy each reload the proxy config file.
                if (ProxyService.ProxyEnable)
                {
                    zfService.Proxy = ProxyService.CurrentProxy;
                }

                bool hasMac;
                bool isLogin;
                // Exceptions from this call, including network errors, are handled by the catch
                // below.
                zfService.LoginCheckMac(request,out hasMac,out isLogin);
            }
            catch (Exception ex)
            {   
                LogOperate.WriteLog("验证MAC时发生错误，详细情况请查看日志."+ex.Message+"\r\n"+ex.InnerException);
                // Blocks the calling thread for two seconds after the error is logged.
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Collects the physical address of each interface in the order GetAllNetworkInterfaces
        /// returns them, then returns the first one. PhysicalAddress.ToString gives hex digits
        /// without separators, such as "001122AABBCC". Returns null when the list is empty.
        /// </summary>
        public static string GetMacByNetworkInterface()
        {
            List<string> macAddresses = new List<string>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                macAddresses.Add(ni.GetPhysicalAddress().ToString());
            }
            if (macAddresses.Count > 0)
            {
                return macAddresses[0];
            }
            return null;
        }
    }
}
