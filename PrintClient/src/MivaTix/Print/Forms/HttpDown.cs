using System;
using System.IO;
using System.Net;
using FenneTec;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// HTTP downloads
    /// </summary>
    public class HttpDown
    {
        /// <summary>
        /// Downloads aUrl into aFile; false when the server can't be read
        /// </summary>
        public static bool DownloadFile(string aFile, string aUrl)
        {
            string dir = Path.GetDirectoryName(aFile);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(aUrl, aFile);
                }
                return true;
            }
            catch (WebException ex)
            {
                LogOperate.WriteLog("HttpDown " + aUrl + ": " + ex.Message);
                return false;
            }
        }
    }
}
