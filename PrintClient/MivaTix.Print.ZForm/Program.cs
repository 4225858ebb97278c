using System;
using System.Windows.Forms;
using MivaTix.Print.Forms;
using MivaTix.Print.Services;

namespace MivaTix.Print.ZForm
{
    /// <summary>
    /// The zForm print client: previews and prints a document the web page names
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// args[0]: the print commands (PrintParamCmd list, JSON); args[1]: the caller's process id
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ServiceStandIn.StartFromSettings();
            new PrintClass().ShowReport(args);
        }
    }
}
