using System;
using System.Collections.Generic;
using System.IO;

namespace FenneTec
{
    /// <summary>
    /// Folder helpers
    /// </summary>
    public class FileOperate
    {
        public static bool CreateDir(string aPath)
        {
            try
            {
                Directory.CreateDirectory(aPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies a folder with its files and subfolders
        /// </summary>
        public static void CopyFolderTo(string aSource, string aDestination)
        {
            Directory.CreateDirectory(aDestination);
            foreach (string file in Directory.GetFiles(aSource))
            {
                File.Copy(file, Path.Combine(aDestination, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(aSource))
            {
                CopyFolderTo(dir, Path.Combine(aDestination, Path.GetFileName(dir)));
            }
        }

        public static List<FileInfo> GetFilesInDirectory(string aPath)
        {
            return new List<FileInfo>(new DirectoryInfo(aPath).GetFiles());
        }
    }
}
