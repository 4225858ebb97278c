/*
 * Collects incoming TIFF plate files into pages and hands each page's plates to the scanner for
 * this node once the node's settings allow it. The two public entry points copy the file list and
 * queue the work on one task thread. The queued work prunes plates whose files are gone, groups
 * the new plates by page, and commits each page in one of three ways: when it holds enough plates,
 * when its plates have waited past a timeout, or straight away when neither mode is on. The
 * timeout timer puts its check on the same queue, so the shared page dictionary is only changed by
 * queued work.
 */
namespace Beldevo.Brabetra.Process
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Beldevo.Brabetra;
    using Beldevo.Threading;
    using Microsoft.Win32;
    using TIFFINFOLib;

    public class HF2Handler
    {
        /// <summary>
        /// Pending plates keyed by page: the directory plus rule name for common TIFFs, or the job
        /// path plus "_P" and page number for HQ TIFFs. List order is arrival order, which
        /// CommitTiffsOnEq relies on.
        /// </summary>
        private Dictionary<string, List<HF2TiffData>> m_dictTiffs = new Dictionary<string, List<HF2TiffData>>();
        private HF2Scanner m_Scanner;
        private int m_nNodeID;
        /// <summary>
        /// Runs every Do* method, including the timeout check.
        /// </summary>
        private TaskThread m_Task;

        public HF2Handler(HF2Scanner scanner, int nodeID, NodeHF2Detail detail)
        {
            this.m_Scanner = scanner;
            this.m_nNodeID = nodeID;
            this.HF2Detail = detail;
            this.m_Task = new TaskThread();
        }

        /// <summary>
        /// Gives each page's list to the scanner, then empties the list and the dictionary, so
        /// every pending plate is submitted at once.
        /// </summary>
        private void CommitAllFiles()
        {
            foreach (KeyValuePair<string, List<HF2TiffData>> pair in this.m_dictTiffs)
            {
                this.m_Scanner.CommitFiles(this.m_nNodeID, pair.Value);
                pair.Value.Clear();
            }
            this.m_dictTiffs.Clear();
        }

        /// <summary>
        /// Maps single-letter process colours to full names, for example "M" to "Magenta". Any
        /// other name, such as a spot colour, is returned unchanged.
        /// </summary>
        private string ConvertName(string name)
        {
            switch (name)
            {
                case "C":
                    return "Cyan";

                case "M":
                    return "Magenta";

                case "Y":
                    return "Yellow";

                case "K":
                    return "Black";
            }
            return name;
        }

        public void DealWithCommonTiffs(IEnumerable<string> fileColl)
        {
            // The list is copied now, so later changes to the caller's collection do not reach the
            // queued work.
            List<string> files = fileColl.ToList<string>();
            this.m_Task.QueueItem(o => this.DoDealWithCommonTiffs(files));
        }

        /// <summary>
        /// Only pages whose plates have all waited past HF2Detail.TimeOut seconds are committed.
        /// Example: TimeOut 30, a plate with CommitTime 10:00:00 checked at 10:00:20 is still
        /// inside its window, so the page waits.
        /// </summary>
        private void DoCommitOnTimeOut(object state)
        {
            if (this.m_dictTiffs.Count != 0)
            {
                // Select is lazy, so the commits run only when the ToList below enumerates it.
                // That happens before any key is removed.
                IEnumerable<int> enumerable = this.m_dictTiffs.Select<KeyValuePair<string, List<HF2TiffData>>, int>((w, inx) =>
                {
                    // FindIndex looks for a plate whose timeout has not yet passed. A result of -1
                    // means every plate in the page has expired.
                    int index = w.Value.FindIndex(o => DateTime.Now.CompareTo(o.CommitTime.AddSeconds(this.HF2Detail.TimeOut)) < 0);
                    if (index == -1)
                    {
                        this.m_Scanner.CommitFiles(this.m_nNodeID, this.m_dictTiffs[w.Key]);
                        return inx;
                    }
                    return -1;
                }).Where<int>(inx => inx >= 0);
                // Removal goes by position in reverse order, so removing a later entry does not
                // shift the positions of earlier ones still to be removed.
                foreach (int num in enumerable.Reverse<int>().ToList<int>())
                {
                    this.m_dictTiffs.Remove(this.m_dictTiffs.ElementAt<KeyValuePair<string, List<HF2TiffData>>>(num).Key);
                }
            }
        }

        private void DoDealWithCommonTiffs(List<string> fileColl)
        {
            // An empty batch does nothing, not even start a timer.
            if (fileColl.Count<string>() != 0)
            {
                // Drops plates whose files were deleted before new ones are matched against the
                // pages.
                this.ClearUselessPaths();
                ArrayList files = new ArrayList(fileColl.Count<string>());
                foreach (string str in fileColl)
                {
                    files.Add(str);
                }
                char[] separator = new char[] { '|' };
                // The rule names come from one '|'-separated string built from BasicRule.ini under
                // the server root.
                string iniPath = SolvoVio.Instance.ServerRoot;
                iniPath = Path.Combine(iniPath, @"Resources\proof2\NamingRule\BasicRule.ini");
                NamingRule namingRule = new NamingRule();
                string strRules = NamingRule.ParseBasicRule(iniPath);
                string[] ruleNames = strRules.Split(separator);
                for (int i = 0; i < ruleNames.Length; i++)
                {
                    // The same ArrayList object goes to every rule, so plates removed by one rule
                    // are gone from the list that later rules receive.
                    if (namingRule.LoadRule(ruleNames[i], files))
                    {
                        while (namingRule.GetJob())
                        {
                            // colorIndex moves on only for non-empty plate paths, so the nth
                            // non-empty plate is paired with Colors[n].
                            int colorIndex = 0;
                            for (int j = 0; j < namingRule.AllPlates.Count; j++)
                            {
                                string path = (string) namingRule.AllPlates[j];
                                if (!string.IsNullOrEmpty(path))
                                {
                                    if (files.Contains(path))
                                    {
                                        files.Remove(path);
                                    }
                                    // A page is the plate's directory plus the current rule's
                                    // name.
                                    string pageKey = Path.GetDirectoryName(path);
                                    pageKey = Path.Combine(pageKey, namingRule.Name);
                                    if (this.m_dictTiffs.ContainsKey(pageKey))
                                    {
                                        int index = this.m_dictTiffs[pageKey].FindIndex(o => string.Compare(o.strPlatePath, path) == 0);
                                        HF2TiffData item = new HF2TiffData {
                                            strPlatePath = path,
                                            strColor = this.ConvertName((string) namingRule.Colors[colorIndex]),
                                            CommitTime = DateTime.Now,
                                            LastTime = File.GetLastWriteTime(path),
                                            strPageName = BuildPageName(pageKey)
                                        };
                                        if (index == -1)
                                        {
                                            this.m_dictTiffs[pageKey].Add(item);
                                            this.CommitTiffsOnEq(pageKey);
                                        }
                                        else if (!DateTime.Equals(this.m_dictTiffs[pageKey][index].LastTime, item.LastTime))
                                        {
                                            this.m_dictTiffs[pageKey][index] = item;
                                        }
                                    }
                                    else
                                    {
                                        this.m_dictTiffs[pageKey] = new List<HF2TiffData>();
                                        HF2TiffData item = new HF2TiffData {
                                            strPlatePath = path,
                                            CommitTime = DateTime.Now,
                                            strColor = this.ConvertName((string) namingRule.Colors[colorIndex]),
                                            strPageName = BuildPageName(pageKey)
                                        };
                                        this.m_dictTiffs[pageKey].Add(item);
                                        this.CommitTiffsOnEq(pageKey);
                                    }
                                    colorIndex++;
                                }
                            }
                        }
                    }
                }
                if (this.HF2Detail.bSubmitWhenTimeOut)
                {
                    // TimeOut is in seconds and CallOnce takes milliseconds. Each batch starts its
                    // own one-shot timer.
                    TimerHelper.CallOnce(new WaitCallback(this.CommitOnTimeOut), this.HF2Detail.TimeOut * 0x3e8);
                }
                // With neither submit mode on, nothing waits: every pending page is committed at
                // the end of the batch.
                if (!this.HF2Detail.bSubmitColorPlateEq && !this.HF2Detail.bSubmitWhenTimeOut)
                {
                    this.CommitAllFiles();
                }
            }
        }

        /// <summary>
        /// Unlike the common path, an empty list is not filtered out, so the timer and the final
        /// commit still run.
        /// </summary>
        private void DoDealWithHQTiffs(List<string> files)
        {
            this.ClearUselessPaths();
            // Each distinct directory is given to the TIFF info reader, which reports the jobs,
            // pages and plate names found there.
            List<string> folders = (from o in files select Path.GetDirectoryName(o)).Distinct<string>().ToList<string>();
            for (int i = 0; i < folders.Count; i++)
            {
                string[] processColors = new string[] { "Cyan", "Magenta", "Yellow", "Black" };
                int jobCount = 0;
                string strTifFile = folders[i];
                ITiffPageInfo tiffInfo = new TiffPageInfoClass();
                tiffInfo.SetTiffFilePath(strTifFile);
                jobCount = tiffInfo.GetJobNum;
                for (int j = 0; j < jobCount; j++)
                {
                    string path = Path.Combine(strTifFile, tiffInfo.get_GetJobName(j));
                    // Plate names are ';'-separated. Slots 0 to 3 are cyan, magenta, yellow and
                    // black by position. Later slots hold "file|spotName".
                    string[] plateNames = tiffInfo.get_GetPlatesName(j).Split(new char[] { ';' });
                    int plateCount = tiffInfo.get_GetPlateNum(j);
                    int nPageNum = tiffInfo.get_GetPageNum(j);
                    List<string> plates = new List<string>(plateCount);
                    List<string> plateColors = new List<string>(plateCount);
                    for (int k = 0; k < plateCount; k++)
                    {
                        string platePath = "";
                        if (k < 4)
                        {
                            if (plateNames[k].Length != 0)
                            {
                                platePath = Path.Combine(strTifFile, plateNames[k]);
                                // A plate is taken only if its full path matches, by
                                // string.Compare, one of the files in this batch. Plates on disk
                                // that did not arrive now are ignored.
                                if (files.Where(o => string.Compare(o, platePath) == 0).Any<string>())
                                {
                                    plates.Add(platePath);
                                    plateColors.Add(processColors[k]);
                                }
                            }
                        }
                        else if (plateNames[k].Length != 0)
                        {
                            // A spot slot with no '|' is skipped.
                            int index = plateNames[k].IndexOf("|");
                            if (index != -1)
                            {
                                string name = plateNames[k].Substring(0, index);
                                platePath = Path.Combine(strTifFile, name);
                                string spotName = plateNames[k].Substring(index + 1);
                                if (files.Where(o => string.Compare(o, platePath) == 0).Any<string>())
                                {
                                    plates.Add(platePath);
                                    plateColors.Add(spotName);
                                }
                            }
                        }
                    }
                    // The page number is shown one-based. Example: job "Cover" with page number 0
                    // becomes "<folder>\Cover_P1".
                    path = path + "_P";
                    path = path + ((nPageNum + 1)).ToString();
                    for (int l = 0; l < plates.Count; l++)
                    {
                        if (this.m_dictTiffs.ContainsKey(path))
                        {
                            int plateIndex = this.m_dictTiffs[path].FindIndex(o => string.Compare(o.strPlatePath, plates[l]) == 0);
                            HF2TiffData item = new HF2TiffData {
                                strPlatePath = plates[l],
                                strColor = plateColors[l],
                                LastTime = File.GetLastWriteTime(plates[l]),
                                strPageName = path
                            };
                            // A new plate is added, and the page may then be committed by count. A
                            // plate already held is replaced only if its write time changed. Both
                            // cases stamp CommitTime again.
                            if (plateIndex == -1)
                            {
                                item.CommitTime = DateTime.Now;
                                this.m_dictTiffs[path].Add(item);
                                this.CommitTiffsOnEq(path);
                            }
                            else if (!DateTime.Equals(this.m_dictTiffs[path][plateIndex].LastTime, item.LastTime))
                            {
                                item.CommitTime = DateTime.Now;
                                this.m_dictTiffs[path][plateIndex] = item;
                            }
                        }
                        else
                        {
                            this.m_dictTiffs[path] = new List<HF2TiffData>();
                            HF2TiffData item = new HF2TiffData {
                                strPlatePath = plates[l],
                                strColor = plateColors[l],
                                strPageName = path,
                                CommitTime = DateTime.Now,
                                LastTime = File.GetLastWriteTime(plates[l])
                            };
                            this.m_dictTiffs[path].Add(item);
                            this.CommitTiffsOnEq(path);
                        }
                    }
                }
            }
            if (this.HF2Detail.bSubmitWhenTimeOut)
            {
                TimerHelper.CallOnce(new WaitCallback(this.CommitOnTimeOut), this.HF2Detail.TimeOut * 0x3e8);
            }
            if (!this.HF2Detail.bSubmitColorPlateEq && !this.HF2Detail.bSubmitWhenTimeOut)
            {
                this.CommitAllFiles();
            }
        }

        public void DealWithHQTiffs(IEnumerable<string> fileColl)
        {
            List<string> files = fileColl.ToList<string>();
            this.m_Task.QueueItem(o => this.DoDealWithHQTiffs(files));
        }

        /// <summary>
        /// Cuts the key at its last '.' and then drops one more character. Example:
        /// "D:\in\Job_1.tif" gives "D:\in\Job_". The key must contain a '.'.
        /// </summary>
        private static string BuildPageName(string pathName)
        {
            pathName = pathName.Substring(0, pathName.LastIndexOf('.'));
            pathName = pathName.Substring(0, pathName.Length - 1);
            return pathName;
        }

        private void ClearUselessPaths()
        {
            // The loop runs over a snapshot because it stores filtered lists into m_dictTiffs.
            // Changing the dictionary while enumerating it directly would make the enumerator
            // throw.
            IEnumerable<int> enumerable = this.m_dictTiffs.ToList<KeyValuePair<string, List<HF2TiffData>>>().Select<KeyValuePair<string, List<HF2TiffData>>, int>((w, inx) =>
            {
                // Only plates whose files still exist are kept. A page with none left is marked
                // for removal by its position.
                List<HF2TiffData> existing = (from o in w.Value where File.Exists(o.strPlatePath) select o).ToList<HF2TiffData>();
                if (existing.Count == 0)
                {
                    return inx;
                }
                this.m_dictTiffs[w.Key] = existing;
                return -1;
            }).Where<int>(inx => inx >= 0);
            // Reverse order keeps the positions of earlier pages valid while later ones are
            // removed.
            foreach (int num in enumerable.Reverse<int>().ToList<int>())
            {
                this.m_dictTiffs.Remove(this.m_dictTiffs.ElementAt<KeyValuePair<string, List<HF2TiffData>>>(num).Key);
            }
        }

        /// <summary>
        /// Runs on the timer's thread. It only queues the real check, so the dictionary is not
        /// touched from two threads.
        /// </summary>
        private void CommitOnTimeOut(object state)
        {
            this.m_Task.QueueItem(new WaitCallback(this.DoCommitOnTimeOut));
        }

        /// <summary>
        /// Commits only in plate-count mode and only with at least ColorPlateNum plates, taking the
        /// oldest ones first. Example: ColorPlateNum 4 with 5 plates held sends the first 4 and
        /// keeps 1. With exactly 4, the page key is removed.
        /// </summary>
        private void CommitTiffsOnEq(string key)
        {
            if (this.HF2Detail.bSubmitColorPlateEq && (this.m_dictTiffs.ContainsKey(key) && (this.m_dictTiffs[key].Count >= this.HF2Detail.ColorPlateNum)))
            {
                this.m_Scanner.CommitFiles(this.m_nNodeID, this.m_dictTiffs[key].Take<HF2TiffData>(this.HF2Detail.ColorPlateNum));
                this.m_dictTiffs[key].RemoveRange(0, this.HF2Detail.ColorPlateNum);
                if (this.m_dictTiffs[key].Count == 0)
                {
                    this.m_dictTiffs.Remove(key);
                }
            }
        }

        /// <summary>
        /// Read on every run, so changed settings apply to the next queued batch.
        /// </summary>
        public NodeHF2Detail HF2Detail { get; set; }
    }
}
