using System;
using System.IO;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 文件与目录工具
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 目录下所有文件的字节数（含子目录）
        /// </summary>
        public static decimal GetDirSize(DirectoryInfo dir)
        {
            return GetDirSize(dir, true);
        }

        /// <summary>
        /// 目录下文件的字节数
        /// </summary>
        /// <param name="recursive">是否计入子目录</param>
        public static decimal GetDirSize(DirectoryInfo dir, bool recursive)
        {
            decimal size = 0;
            foreach (FileInfo file in dir.GetFiles())
                size += file.Length;
            if (recursive)
            {
                foreach (DirectoryInfo sub in dir.GetDirectories())
                    size += GetDirSize(sub, true);
            }
            return size;
        }
    }
}
