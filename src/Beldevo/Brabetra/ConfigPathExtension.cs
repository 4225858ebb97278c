/*
 * Builds per-job folders under the job path from ISystemPath and checks whether a path lies inside
 * a folder; the page and layout helpers both go through JobSubPath.
 */
using Beldevo.Collections;
using System.IO;

namespace Beldevo.Brabetra
{
    public static class SysPathExtension
    {
        public static string JobSubPath(this ISystemPath obj, int jobID, string subPath)
        {
            string path = Path.Combine(obj.JobPath(jobID), subPath);
            // Creating an existing folder is not an error, so the returned folder exists on every
            // call.
            Directory.CreateDirectory(path);
            return path;
        }
        public static string JobPagePath(this ISystemPath obj, int jobID)
        {
            return obj.JobSubPath(jobID, "Pages");
        }
        public static string JobLayoutPath(this ISystemPath obj, int jobID)
        {
            return obj.JobSubPath(jobID, "Surfaces");
        }
        /// <summary>path 是否在文件夹 folder 之内</summary>
        public static bool LiesIn(this string path, string folder)
        {
            // The trailing separator keeps "C:\data2" from matching folder "C:\data".
            folder = Path.GetFullPath(folder.TrimEnd('\\', '/') + Path.DirectorySeparatorChar);
            return Path.GetFullPath(path).StartsWith(folder, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
