/*
 * Reads per-device settings from the local-machine registry under Software\Beldevo\Brabetra and
 * provides small file helpers for the RIP output folders. Each device has its own subkey named
 * "PJTP-" plus its ID as four lowercase hex digits, and the registry readers build their paths
 * from that name. JobBmpPath uses the device's BmpPath root to create a job folder. CopyFile
 * relies on FormatDstFile to pick a destination name that does not collide unless overwriting is
 * requested.
 */
using Microsoft.Win32;
using Beldevo.RIP.Local;
using System.IO;

namespace Beldevo.Brabetra.JTP
{
    public class RipHostSvc
    {
        /// <summary>
        /// Returns the BmpPath value of the device key; an ID of 26 opens "PJTP-001a".
        /// </summary>
        private static string GetLocalRoot(uint jtpID)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Beldevo\Brabetra"))
            {
                using (RegistryKey key2 = key.OpenSubKey(string.Format("PJTP-{0:x4}", jtpID)))
                {
                    return (string)key2.GetValue("BmpPath");
                }
            }
        }

        /// <summary>
        /// Appends jobName to the device root and creates that folder, along with any missing
        /// parents, so callers get a directory that exists; an existing folder is kept as is.
        /// </summary>
        public static string JobBmpPath(uint jtpID, string jobName)
        {
            string str = GetLocalRoot(jtpID);

            str = System.IO.Path.Combine(str, jobName);
            System.IO.Directory.CreateDirectory(str);
            return str;
        }

        /// <summary>
        /// Reads Center\Amount for the device, giving 0 when that read fails for any reason,
        /// including a value that is not a DWORD.
        /// </summary>
        public static int CenterAmount(uint jtpID)
        {
            int num = 0;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Beldevo\Brabetra"))
            {
                using (RegistryKey key2 = key.OpenSubKey(string.Format(@"PJTP-{0:x4}\Center", jtpID)))
                {
                    try
                    {
                        return (int)key2.GetValue("Amount");
                    }
                    catch
                    {
                    }
                    return num;
                }
            }
        }

        /// <summary>
        /// An empty regPath reads from the device key itself; otherwise regPath is taken relative
        /// to it, so "Center" opens "PJTP-001a\Center" for ID 26, and the raw registry object is
        /// returned.
        /// </summary>
        public static object GetJTPParam(uint jtpID, string regPath, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Beldevo\Brabetra"))
            {
                if (string.IsNullOrEmpty(regPath))
                {
                    regPath = string.Format("PJTP-{0:x4}", jtpID);
                }
                else
                {
                    regPath = string.Format(@"PJTP-{0:x4}\{1}", jtpID, regPath);
                }
                using (RegistryKey key2 = key.OpenSubKey(regPath))
                {
                    return key2.GetValue(name);
                }
            }
        }

        /// <summary>
        /// Reads a string value from the device's Center\Device subkey.
        /// </summary>
        public static string GetDeviceParam(uint jtpID, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Beldevo\Brabetra"))
            {
                using (RegistryKey key2 = key.OpenSubKey(string.Format(@"PJTP-{0:x4}\Center\Device", jtpID)))
                {
                    return (string)key2.GetValue(name);
                }
            }
        }

        /// <summary>
        /// An empty subkey reads the value straight from the Brabetra root key; otherwise the
        /// subkey is opened and then disposed in the finally block after the read.
        /// </summary>
        public static object GetBrabetraParam(string subkey, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Beldevo\Brabetra"))
            {
                if (string.IsNullOrEmpty(subkey))
                {
                    return key.GetValue(name);
                }
                else
                {
                    RegistryKey key2 = key.OpenSubKey(subkey);
                    try
                    {
                        return key2.GetValue(name);
                    }
                    finally
                    {
                        if (key2 != null)
                            key2.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// With bOverride false, a numbered suffix is tried until a free name turns up: if
        /// "scan.tif" exists it tries "scan_0001.tif", then "scan_0002.tif", and so on.
        /// </summary>
        public static string FormatDstFile(string DstPath, string DstFile, bool bOverride)
        {
            string dstFilePath = Path.Combine(DstPath, DstFile);
            if (!bOverride)
            {
                string ext = Path.GetExtension(DstFile);
                string filename = Path.ChangeExtension(DstFile, null);
                int i = 0;
                while (File.Exists(dstFilePath))
                {
                    string newDstFile = string.Format("{0}_{1:d4}{2}", filename, ++i, ext);
                    dstFilePath = Path.Combine(DstPath, newDstFile);
                }
            }
            return dstFilePath;
        }

        public static string CopyFile(string DstPath, string SrcFile, string DstFile, bool bOverride)
        {
            if (!Directory.Exists(DstPath))
                Directory.CreateDirectory(DstPath);
            string dstFilePath = FormatDstFile(DstPath, DstFile, bOverride);
            // Overwrite is passed as true, so when bOverride is true an existing file at the
            // combined path is replaced.
            File.Copy(SrcFile, dstFilePath, true);
            return dstFilePath;
        }

        /// <summary>
        /// 删除文件操作
        /// </summary>
        /// <param name="FilePath">删除的目标路径</param>
        /// <returns>执行结果</returns>
        public static bool DeleteFile(string FilePath)
        {
            try
            {
                // A missing file counts as success, so false means only that the delete threw.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        
    }
}
