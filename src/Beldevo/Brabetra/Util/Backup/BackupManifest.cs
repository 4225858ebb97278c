/*
 * Serializable records that describe folders for backup status detection, each pairing a
 * DirectoryInfo with a flag for whether its subfolders are included. JobDirectory and TifDirectory
 * add a job name that can be changed after construction, while the folder and flag are fixed.
 */
using System;
using System.IO;

namespace Beldevo.Brabetra.Util.Backup
{
    // status detector result, folder recurslive flag
    [Serializable]
    public class ResDirectory
    {
        protected DirectoryInfo dirInfo;
        protected bool recursive;

        /// <summary>
        /// If not stated, a folder is treated as recursive.
        /// </summary>
        public ResDirectory(DirectoryInfo dirInfo) : this(dirInfo, true)
        {
        }

        public ResDirectory(DirectoryInfo dirInfo, bool recursive)
        {
            this.dirInfo = dirInfo;
            this.recursive = recursive;
        }

        public DirectoryInfo DirInfo
        {
            get { return dirInfo; }
        }

        public bool IsRecursive
        {
            get { return recursive; }
        }
    }

    // status detector result, job sharefile root folder recurslive flag
    [Serializable]
    public class JobDirectory : ResDirectory
    {
        private string jobName;

        /// <summary>
        /// Through base(dirInfo), this constructor always gives a recursive folder; the
        /// three-argument one lets the caller choose.
        /// </summary>
        public JobDirectory(DirectoryInfo dirInfo, string jobName) : base(dirInfo)
        {
            this.jobName = jobName;
        }

        public JobDirectory(DirectoryInfo dirInfo, string jobName, bool isRecursive) : base(dirInfo, isRecursive)
        {
            this.jobName = jobName;
        }

        public string JobName
        {
            get { return jobName; }
            set { jobName = value; }
        }
    }

    // status detector result, job sharefile root folder recurslive flag
    [Serializable]
    public class TifDirectory : ResDirectory
    {
        private string jobName;

        /// <summary>
        /// This is TifDirectory's only constructor, and it chains to base(dirInfo), so a
        /// TifDirectory is always recursive.
        /// </summary>
        public TifDirectory(DirectoryInfo dirInfo, string jobName)
            : base(dirInfo)
        {
            this.jobName = jobName;
        }

        public string JobName
        {
            get { return jobName; }
            set { jobName = value; }
        }
    }

}
