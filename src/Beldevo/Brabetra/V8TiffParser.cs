/*
 * Builds jobs from the ini files that describe a job folder. GetJob classifies the given ini with
 * GetIniLevel. A job-level ini with one bit per pixel sends the search into each direct
 * subdirectory that holds "_fzrip_setup.ini", and GetJobs turns each page-level ini into one
 * JobElement. Jobs accumulate in the Jobs list across calls, so one call can add several jobs.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra
{
    class V8Tiff
    {
        /// <summary>
        /// Receives every JobElement built by GetJobs and is never cleared.
        /// </summary>
        private ArrayList m_jobs;        // 符合命名规则的文件名缓冲

        public V8Tiff()
        {
            m_jobs = new ArrayList();
        }
        //根据ini文件获取Job
        public bool GetJob(string iniFile)
        {
            // Always returns true, so the outcome of the search shows only in Jobs.
            int iLevel = this.GetIniLevel(iniFile);
            return this.GetJobWithLevel(iniFile, iLevel, "");
        }
        private bool GetJobWithLevel(string iniFile, int level, string JobName)
        {
            StreamReader iniReader = new StreamReader(iniFile, System.Text.Encoding.Default);
            INIFileAccessor iniAccessor = new INIFileAccessor(iniReader);

            // Level 1 is a job ini and level 2 a page ini; levels 3 and 0 build nothing.
            if (level == 1)       //job只有一个tiff文件
            {
                string strTemp = "";
                iniAccessor.SetCurSection("Job");
                strTemp = iniAccessor.GetValue("BitsPerPixel");
                iniReader.Close();

                // Only a value of exactly "1" leads on to the subdirectories, so any other depth
                // at this level adds no job.
                if (strTemp.CompareTo("1") == 0)        //文件为二进制tiff文件，使用pdf转tiff后的文件为二进制文件
                {
                    // The job name read here becomes the prefix of every page job found below this
                    // folder.
                    strTemp = iniAccessor.GetValue("JobName");
                    string strDir = Path.GetDirectoryName(iniFile);

                    string[] subdirs = Directory.GetDirectories(strDir);
                    foreach (string subdir in subdirs)
                    {
                        string seichiIni = Path.Combine(subdir, "_fzrip_setup.ini");
                        if (File.Exists(seichiIni))     //作业包含一个章节文件
                        {
                            // A subdirectory ini at level 1 repeats the search one folder deeper
                            // and passes the same job name along.
                            int seichiIniLevel = this.GetIniLevel(seichiIni);
                            if (seichiIniLevel == 2)
                            {
                                //修订：jobname取生章ini文件中的报纸名，无JobName属性
                                this.GetJobWithLevel(seichiIni, 2, strTemp);
                            }
                            else
                                this.GetJobWithLevel(seichiIni, seichiIniLevel, strTemp);
                        }
                    }
                }
            }
            else if (level == 2)        // Job为 生章
            {
                this.GetJobs(iniFile, JobName);
            }
            iniReader.Close();
            return true;
        }
        /*
         * 解析生章Ini文件组装一个session
         * 
         */
        private bool GetJobs(string iniFile, string JobName)
        {
            // Builds one JobElement from a page ini. [Separation] Number must parse as an integer,
            // and each SeparationN key names the plate whose image is expected at
            // SeparationN\mono.tif beside the ini.
            StreamReader iniReader = new StreamReader(iniFile, System.Text.Encoding.Default);
            INIFileAccessor iniAccessor = new INIFileAccessor(iniReader);

            //-- get JobName, PageName
            string pageName = iniAccessor.GetValue("Page", "PageName");
            string spotNum = iniAccessor.GetValue("Separation", "Number");
            int spotnum = Int32.Parse(spotNum);
            //-- get logical separation names
            string[] logicalPlateName = { "Cyan", "Magenta", "Yellow", "Black" };
            string[] logicalPlatemap = { "C", "M", "Y", "K" };

            JobElement job = new JobElement();
            job.type = TiffType.V8Tiff;
            job.PlatesNames = new ArrayList();
            job.SpotNames = new ArrayList();

            int i;
            for (i = 0; i < 4; i++)
            {
                job.PlatesNames.Add("");
            }

            //-- get physical separations
            for (i = 0; i < spotnum; i++)
            {
                string key = "Separation" + i.ToString();
                string name = iniAccessor.GetValue("Separation", key);
                string fileName = Path.GetDirectoryName(iniFile);
                fileName = Path.Combine(fileName, key);
                fileName = Path.Combine(fileName, "mono.tif");
                // Separations with an empty name are skipped entirely.
                if (name.Length != 0)
                {
                    int j;
                    for (j = 0; j < 4; j++)
                    {
                        // Cyan, Magenta, Yellow and Black are matched without regard to case, and
                        // a missing image leaves that slot as an empty string.
                        if (string.Compare(name, logicalPlateName[j], true) == 0)
                        {
                            if (File.Exists(fileName))
                                job.PlatesNames[j] = fileName;
                            break;
                        }
                    }

                    // j reaches 4 only when no process colour matched, so the name is a spot
                    // colour. An empty string is still added for a missing image so that
                    // PlatesNames[4 + k] stays paired with SpotNames[k].
                    if (j >= 4)
                    {
                        if (File.Exists(fileName))
                            job.PlatesNames.Add(fileName);
                        else
                            job.PlatesNames.Add("");
                        job.SpotNames.Add(name);
                    }
                }
            }
            iniReader.Close();

            //-- generate JobName
            JobName += "(";
            // Empty slots add no letter. For example, prefix "Daily", Cyan and Black images
            // present, one spot image present and page "3" give "Daily(CKS)P3".
            for (i = 0; i < job.PlatesNames.Count; i++)
            {
                string str = job.PlatesNames[i].ToString();
                if (str.Length != 0)
                {
                    if (i < 4)
                        JobName += logicalPlatemap[i];
                    else
                        JobName += "S";
                }
            }
            JobName += ")P";
            JobName += pageName;

            job.JobName = JobName;
            this.m_jobs.Add(job);

            return true;
        }
        /*
         * 获取生章ini文件类型
         * 
         */ 
        private int GetIniLevel(string iniFile)
        {
            // Checks [Job] BitsPerPixel, then [Separation] Number, then [Separation]
            // SeparationName, and returns 1, 2 or 3 for the first that is non-empty, or 0 if none
            // is.
            int iLevel = 0;
            StreamReader iniReader = new StreamReader(iniFile, System.Text.Encoding.Default);
            INIFileAccessor iniAccessor = new INIFileAccessor(iniReader);
            string strTemp = "";
            //获取tiff文件的BitPerPixel属性
            iniAccessor.SetCurSection("Job");
            strTemp = iniAccessor.GetValue("BitsPerPixel");
            if (strTemp != null && strTemp.Length != 0)
                iLevel = 1;
            else
            {
                iniAccessor.SetCurSection("Separation");
                strTemp = iniAccessor.GetValue("Number");
                if (strTemp != null && strTemp.Length != 0)
                    iLevel = 2;
                else
                {
                    iniAccessor.SetCurSection("Separation");
                    strTemp = iniAccessor.GetValue("SeparationName");
                    if (strTemp != null && strTemp.Length != 0)
                        iLevel = 3;

                }
            }
            iniReader.Close();
            return iLevel;
        }
        
        public ArrayList Jobs
        {
            get {return this.m_jobs;}
        }
    }
}
