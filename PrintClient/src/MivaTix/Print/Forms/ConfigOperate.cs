using System.Configuration;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Settings of the print client
    /// </summary>
    public class ConfigOperate
    {
        /// <summary>
        /// Address of the document data service (setting TMPURL), followed by its query
        /// </summary>
        public static string TMPURL
        {
            get { return ConfigurationManager.AppSettings["TMPURL"] ?? ""; }
        }
    }
}
