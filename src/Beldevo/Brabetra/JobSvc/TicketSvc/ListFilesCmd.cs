/*
 * Serializable server service that returns the full paths of the files directly inside one
 * directory, not its subdirectories, or null when the path is empty.
 */
using System;
using System.IO;

namespace Beldevo.Brabetra.JobSvc.TicketSvc
{
    /// <summary>
    /// Service that list files from production.
    /// </summary>
    [Serializable]
    public class ListFiles : IServerService
    {
        private string FilePath;

        public ListFiles(string path)
        {
            this.FilePath = path;
        }

        //process方法执行获得目录下所有文件名称
        public object Process()
        {
            return getAllFiles(FilePath);
        }

        /// <summary>
        /// 如果编目生产目录路径不为空
        /// 就得到该路径下所有文件名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] getAllFiles(string path)
        {
            // Overwrites the path given at construction, so a later Process call lists this last
            // path.
            FilePath = path;
            if (FilePath.Length == 0)
                return null;

            string[] strAllFiles = Directory.GetFiles(FilePath, "*.*", SearchOption.TopDirectoryOnly);
            return strAllFiles;
        } 
    }
}
