using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace MivaTix.Monitor.Update
{
    /// <summary>
    /// Versions of the installed print components ("Version x.y.z.w")
    /// </summary>
    public class CodeManager
    {
        /// <summary>
        /// Version of the zForm print component (MivaTix.Print.ZForm.exe in the program's folder)
        /// </summary>
        public static string GetVersion_xform()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MivaTix.Print.ZForm.exe");
            if (!File.Exists(exe))
            {
                throw new FileNotFoundException("zForm component not installed", exe);
            }
            return "Version" + FileVersionInfo.GetVersionInfo(exe).FileVersion;
        }

        /// <summary>
        /// Version of the running program
        /// </summary>
        public static string GetVersion()
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? typeof(CodeManager).Assembly;
            return "Version" + asm.GetName().Version;
        }
    }
}
