/*
 * Converts an office document according to its file extension and returns a status code. A .wps
 * file first needs the WPS registry key, or -2 is returned. It then goes through the COM converter
 * like every other non-.ofd file. An .ofd file goes to the native convert.dll, initialised with a
 * setup directory read from the registry, and its output goes beside the source. Other files are
 * converted by a COM object hosted in a separate process, which is force-exited afterwards.
 * Exceptions from either converter become -1, and otherwise the converter's own return value is
 * passed back.
 */
using System;
using System.Runtime.InteropServices;
using Office2PS.Interop;
using Beldevo.Interop;
using Microsoft.Win32;
using System.IO;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 异构Office2PS转换类
    /// 工作原理：创建office类，并通过dll将office格式转换为PS，返回ps文件路径 
    /// </summary>
    [RequestType(typeof(Office2PSInfo))]
    class Office2PSInfoHandler : RequestHandler<Office2PSInfo, RetInt>
    {
        /// <summary>
        /// Native entry points: Init returns a handle that Process and Finish take.
        /// </summary>
        [DllImport("convert.dll")]
        public static extern IntPtr Init(string path);

        [DllImport("convert.dll")]
        public static extern int Process(IntPtr handle, string src, string dest);

        [DllImport("convert.dll")]
        public static extern int Finish(IntPtr handle);

        /// <summary>
        ///  是否存在Wps
        /// </summary>
        /// <returns></returns>
        public bool ExistsWps()
        {
            // Only the presence of this key is checked; none of its values are read.
            RegistryKey hklm = Registry.LocalMachine;
            var software = hklm.OpenSubKey(@"SOFTWARE\Kingsoft\Office\6.0\common\");
            if (software != null)
            {
                //exist
                return true;
            }
            return false;
        }
        public override RetInt Process(Office2PSInfo arg)
        {
            // Extensions are compared case-insensitively; after this check a .wps file continues
            // to the COM conversion below.
            if (string.Compare(Path.GetExtension(arg.strOfficeFile), ".wps", true) == 0)
            {
               if(!ExistsWps())
               {
                   return new RetInt { Value = -2 };
               }
            }
            if (string.Compare(Path.GetExtension(arg.strOfficeFile), ".ofd", true) == 0)
            {
                var path = string.Empty;
                using (var soft = Registry.LocalMachine.OpenSubKey(
                    "SOFTWARE\\Beldevo\\Elecroc"))
                {
                    // The setup directory read here is what Init receives.
                    path = (string)soft.GetValue("Normalizer_SetupDir");
                }
                var obj = Init(path);//this object maintains in convert.dll.
                // Drops the extension and appends _ofd, e.g. C:\docs\a.ofd gives C:\docs\a_ofd.
                var strDestPath = Path.ChangeExtension(arg.strOfficeFile, null) + "_ofd";
                try
                {
                    var dRet = Process(obj, arg.strOfficeFile, strDestPath);
                    return new RetInt { Value = dRet };
                }
                catch
                {
                    return new RetInt { Value = -1 };
                }
            }
            else
            {
                // A fresh host process is created per request, so the converter does not run in
                // this process.
                var curHost = COMActivator.CreateExeHost();
                try
                {
                    var obj = (IOffice2PSConvert)COMActivator.HostCOM<Office2PSConvertClass>(curHost);
                    var dRet = obj.Convert2PS(arg.strOfficeFile, arg.strTmpFileName, arg.strPrinterName);
                    return new RetInt { Value = dRet };
                }
                catch
                {
                    return new RetInt { Value = -1 };
                }
                finally
                {
                    // The host is force-exited whether the conversion succeeded or failed, and
                    // errors during that shutdown are ignored.
                    if (curHost != null)
                    {
                        try
                        {
                            var cho = (Beldevo.Interop.IComHostRun)curHost;
                            cho.ForceExit(2);
                            curHost = null;
                        }
                        catch { }
                    }
                }
            }
        }
    }
}
