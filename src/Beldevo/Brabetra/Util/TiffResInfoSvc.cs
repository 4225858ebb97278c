/*
 * Groups the immediate subfolders of each root path by folder name, keeping only names found in
 * jobs. It returns a map from each job name to the full paths of its folders across all roots.
 * Roots that do not exist are skipped, and a job with no matching folder gets no entry.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Beldevo.Brabetra.Util
{
    [Serializable]
    public class TiffResInfoSvc : IServerService
    {
        private string[] jobs;
        private string[] paths;

        public TiffResInfoSvc(string[] jobs,string[] paths)
        {
            this.jobs = jobs;
            this.paths = paths;
        }

        #region IServerService 成员

        public object Process()
        {
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            foreach (string path in paths)
            {
                DirectoryInfo dirRoot = new DirectoryInfo(path);
                if (!dirRoot.Exists)
                {
                    continue;
                }
                foreach (DirectoryInfo jobDir in dirRoot.GetDirectories())
                {
                    string jobName = jobDir.Name;
                    if (!ArrayUtils.ContainsString(jobs, jobName))
                    {
                        continue;
                    }
                    // The same job folder name under several roots collects all of their paths in
                    // one list.
                    if (dict.ContainsKey(jobName))
                    {
                        dict[jobName].Add(jobDir.FullName);
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add(jobDir.FullName);
                        dict.Add(jobName, list);
                    }
                }
            }
            return dict;
        }

        #endregion
    }
}
