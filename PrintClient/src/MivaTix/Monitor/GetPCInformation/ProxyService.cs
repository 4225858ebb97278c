/*
 * Reads proxy settings from ProxyConfig.xml in the application's startup folder. It supplies
 * LoginFun with a flag saying whether to use a proxy, and with the WebProxy to use. Both
 * properties reload one shared static XmlDocument from disk on each access, so edits to the file
 * apply on the next call. A missing file, a missing element or a parse error gives false for the
 * flag and the system default proxy for the proxy object.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Net;
using System.IO;

namespace MivaTix.Monitor.GetPCInformation
{
    public class ProxyService
    {
        /// <summary>
        /// Shared by both properties; each access overwrites it with a fresh load of the file.
        /// </summary>
        private static XmlDocument XmlDoc = new XmlDocument();
        private static string ProxyConfigFilePath = Application.StartupPath + "\\ProxyConfig.xml";
        private static XmlNode XN;
        public static bool ProxyEnable
        {
            get
            {
                if (File.Exists(ProxyConfigFilePath))
                {
                    try
                    {
                        XmlDoc.Load(ProxyConfigFilePath);
                       // A missing ProxyEnable element causes a null reference, which is caught.
                       // Convert.ToBoolean accepts "true" or "false" in any case; other text, such
                       // as "1", throws and so yields false.
                       return  Convert.ToBoolean(XmlDoc.SelectSingleNode("//ProxyEnable").InnerText ?? "false");



                    }
                    catch (Exception)
                    {

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 获取代理服务器对象
        /// </summary>
        public static WebProxy CurrentProxy
        {
            get
            {
                if (File.Exists(ProxyConfigFilePath))
                {
                    try
                    {
                        XmlDoc.Load(ProxyConfigFilePath);

                        // Server, Port, UserName and Password are each matched anywhere in the
                        // document. If any one is missing, this throws, and the default proxy is
                        // returned.
                        return SetProxyServerInfo(
                            XmlDoc.SelectSingleNode("//Server").InnerText ?? "",
                            XmlDoc.SelectSingleNode("//Port").InnerText ?? "",
                            XmlDoc.SelectSingleNode("//UserName").InnerText ?? "",
                            XmlDoc.SelectSingleNode("//Password").InnerText ?? "");

                    }
                    catch (Exception)
                    {
 
                    }
                } 
            return System.Net.WebProxy.GetDefaultProxy();
        }
        }

        /// <summary>
        /// 设置代理服务器
        /// </summary>
        /// <param name="m_Server"></param>
        /// <param name="m_Port"></param>
        /// <param name="m_UserName"></param>
        /// <param name="m_Password"></param>
        /// <returns></returns>
        public static WebProxy SetProxyServerInfo(string m_Server, string m_Port, string m_UserName, string m_Password)
        {
            // The port must parse as an integer, such as "8080"; otherwise this throws to the
            // caller.
            WebProxy m_Proxy = new WebProxy(m_Server, int.Parse(m_Port));
            // A null or empty user name means the current user's default credentials are used.
            // Otherwise the given name and password are attached.
            m_Proxy.UseDefaultCredentials = string.IsNullOrEmpty(m_UserName);
            if (!m_Proxy.UseDefaultCredentials)
                m_Proxy.Credentials = new NetworkCredential(m_UserName, m_Password);

            return m_Proxy;
        }
    }
}
