using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 本机的共享文件夹(共享名 → 本地路径). 本机共享的是服务器的共享(设置 NetShare), 共享名为其文件夹名
    /// </summary>
    public class ShareCollection
    {
        private readonly Dictionary<string, string> _shares = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static ShareCollection LocalShares
        {
            get
            {
                var shares = new ShareCollection();
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc"))
                {
                    var netShare = key == null ? null : key.GetValue("NetShare") as string;
                    if (!string.IsNullOrEmpty(netShare))
                    {
                        string local = netShare.TrimEnd('\\', '/');
                        shares._shares[Path.GetFileName(local)] = local;
                    }
                }
                return shares;
            }
        }

        /// <summary>
        /// UNC 路径(\\本机\共享名\...)的本地路径; 不是本机的共享则原样返回
        /// </summary>
        public string UncToLocal(string unc)
        {
            if (unc == null || !unc.StartsWith(@"\\"))
            {
                return unc;
            }
            var parts = unc.Substring(2).Split(new[] { '\\' }, 3);
            if (parts.Length < 2 || !IsThisMachine(parts[0]))
            {
                return unc;
            }
            string local;
            if (!_shares.TryGetValue(parts[1], out local))
            {
                return unc;
            }
            return parts.Length == 3 ? local + Path.DirectorySeparatorChar + parts[2] : local;
        }

        private static bool IsThisMachine(string host)
        {
            return string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || host == "127.0.0.1" || host == ".";
        }
    }
}
