using System;
using System.Diagnostics;
using System.Windows.Forms;
using FenneTec;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Starts the client's helper programs
    /// </summary>
    public class ProcessClass
    {
        /// <summary>
        /// Starts the eCO print program, which prints the bills listed in %TEMP%\eCOPrint\EcoId&lt;date&gt;.xml
        /// </summary>
        public static void RuneCOPrint(Form aOwner, string aExeFile, bool aPrintSignature, string aPrintEngine, int aCoID)
        {
            LogOperate.WriteLog("RuneCOPrint:" + aExeFile + " CoID:" + aCoID);
            ProcessStartInfo info = new ProcessStartInfo(aExeFile, string.Format("{0} {1} {2}", aPrintSignature, aPrintEngine.Replace(" ", "_"), aCoID));
            info.UseShellExecute = false;
            Process.Start(info);
        }
    }

    /// <summary>
    /// The end of a helper program
    /// </summary>
    public class PrcExitEventArgs : EventArgs
    {
        public PrcExitEventArgs(object aResult)
        {
            Result = aResult;
        }

        public object Result { get; private set; }
    }
}
