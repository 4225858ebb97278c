/*
 * Holds the HF2 node change event, the HF2 node settings, a naming-rule helper and the base of the
 * hot-folder file-filter chain. NamingRule is used in a fixed order: LoadRule takes a
 * ';'-separated rule and a file list. Each later GetJob call then pulls one job out of that list.
 * It pairs C, M, Y and K plate files that share the same text around their rule part, and adds
 * spot files framed by that same text. HFFileFilter links filters through Next, and
 * HFTerminalFilter passes files through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra;
using System.IO;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using System.Runtime.Serialization;
using Beldevo.Collections;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// Event payload for a changed HF2 node; HF2Scanner reads only Node.ID from it and reloads the
    /// node itself.
    /// </summary>
    [Serializable]
    public class NodeHF2Changed : EventArgs
    {
        public NodeBase<NodeHF2Detail> Node;
    }

    /// <summary>
    /// Settings of an HF2 node, serialized as a data contract. In HF2Scanner, Paths are the watched
    /// folders and IncludeSubDir turns on subfolder scanning. The first Filters entry chooses
    /// HQTiff or common handling, and Priority (50 unless set) goes with the generated files into
    /// the next step.
    /// </summary>
    [DataContract]
    public class NodeHF2Detail : NodeDetail
    {
        [DataMember]
        public string[] Paths;
        [DataMember]
        public bool IncludeSubDir;
        [DataMember]
        public string[] Filters;
        [DataMember]
        public string NameRule;
        [DataMember]
        public bool bSubmitWhenTimeOut;
        [DataMember]
        public int TimeOut;
        [DataMember]
        public bool bSubmitColorPlateEq;
        [DataMember]
        public int ColorPlateNum;
        [DataMember]
        public bool bDeleteFile;
        [DataMember]
        public string MoveFilePath;
        [DataMember]
        public int Priority = 50;
    }
}

namespace Beldevo.Brabetra
{
    #region NamingRule
    /// <summary>
    /// HF高频文件命名规则类
    /// </summary>
    class NamingRule
    {
        /// <summary>
        /// 各个开放的版
        /// </summary>
        private System.Collections.ArrayList PlatesNames;
        /// <summary>
        /// 各个开放的点文件
        /// </summary>
        private System.Collections.ArrayList SpotNames;
        /// <summary>
        /// 各个开放的颜色
        /// </summary>
        private System.Collections.ArrayList ColorNames;
        /// <summary>
        /// 命名规划的文件串
        /// </summary>
        private string[] RuleList;
        /// <summary>
        /// 所有文件串
        /// </summary>
        private System.Collections.ArrayList FileList;
        /// <summary>
        /// 公共的左串
        /// </summary>
        private string LeftString;
        /// <summary>
        /// 公共的右串
        /// </summary>
        private string RightString;
        /// <summary>
        /// 作业
        /// </summary>
        private string JobName;
        /// <summary>
        /// C,M,Y,K
        /// </summary>
        private System.Collections.ArrayList MapPlate;

        /// <summary>
        /// RuleList and FileList stay null until LoadRule runs, so GetJob needs LoadRule first.
        /// </summary>
        public NamingRule()
        {
            PlatesNames = new System.Collections.ArrayList();
            SpotNames = new System.Collections.ArrayList();
            MapPlate = new System.Collections.ArrayList();
            ColorNames = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 将不同的rule用“|”分开
        /// </summary>
        /// <param name="nameRule"></param>
        /// <returns></returns>
        public static string ParseBasicRule(string nameRule)
        {
            // nameRule is the path of an INI file. The "name" value is read for BasicRule1,
            // BasicRule2 and so on, stopping at the first missing one, and values are joined with
            // '|', so rules "_C" and "_M" give "_C|_M". Any exception ends reading and returns
            // what was collected so far.
            string szRule = "";
            try
            {
                StreamReader sr = new StreamReader(nameRule, System.Text.Encoding.Default);
                INIFileAccessor dx = new INIFileAccessor(sr);
                int i = 1;
                string key = "BasicRule" + i.ToString();
                string value = null;
                while ((value = dx.GetValue(key, "name")) != null)
                {
                    if (i == 1)
                        szRule += value;
                    else
                    {
                        szRule += "|";
                        szRule += value;
                    }
                    ++i;
                    key = "BasicRule" + i.ToString();
                }
            }
            catch
            { }

            return szRule;
        }

        public System.Collections.ArrayList AllPlates
        {
            get
            {
                // After GetJob, slots 0 to 3 hold the C, M, Y and K plate files (empty string
                // where none matched), and spot files follow.
                return PlatesNames;
            }
        }

        /// <summary>
        /// 所有的Spot列表
        /// </summary>
        public System.Collections.ArrayList Spots
        {
            get
            {
                return SpotNames;
            }
        }

        /// <summary>
        /// 所有的颜色列表
        /// </summary>
        public System.Collections.ArrayList Colors
        {
            get
            {
                return ColorNames;
            }
        }

        /// <summary>
        /// 作业名
        /// </summary>
        public string Name
        {
            get
            {
                // Meaningful only after a successful GetJob; for example, left "job1" and right
                // ".tif" give "job1.tif".
                return LeftString + RightString;
            }
        }

        /// <summary>
        /// 读入命名规则
        /// </summary>
        /// <param name="Rule">命名规则</param>
        /// <param name="fileList">作业加入的文件列表</param>
        /// <returns></returns>
        public bool LoadRule(string Rule, System.Collections.ArrayList fileList)
        {
            // An empty rule returns false and leaves the previous state untouched. Entries 0 to 3
            // of the split rule are tried as the C, M, Y and K parts in GetJob. fileList is kept
            // by reference, so GetJob removes matched files from the caller's own list.
            if (Rule.Length == 0)
                return false;
            PlatesNames.Clear();
            SpotNames.Clear();
            ColorNames.Clear();
            MapPlate.Clear();
            char[] sSeparator = { ';' };
            RuleList = Rule.Split(sSeparator);
            FileList = fileList;
            JobName = "";
            MapPlate.Add("C");
            MapPlate.Add("M");
            MapPlate.Add("Y");
            MapPlate.Add("K");
            return true;
        }

        /// <summary>
        /// 得到一组作业
        /// </summary>
        public bool GetJob()
        {
            // Resets the job state, then fills four empty plate slots so they can be set by index.
            JobName = "";
            LeftString = "";
            RightString = "";
            PlatesNames.Clear();
            SpotNames.Clear();
            int i = 0;
            int j = 0;
            for (i = 0; i < 4; i++)
            {
                //系统开四个色版
                PlatesNames.Add("");
            }
            bool MatchdFLag = false; //是否匹配到一个作业了
            // Tries plates in C, M, Y, K order, and within each every existing file and every
            // position where the plate's rule text occurs. The first occurrence whose surrounding
            // text also frames a later plate's file wins. With rules "_C;_M;_Y;_K" and files
            // "a_C.tif" and "a_M.tif", pos 1 gives ls "a" and rs ".tif". GetMatchedJob then finds
            // "a_M.tif", and JobName becomes "(CM".
            for (i = 0; i < 4; i++)
            {
                //依次查找C,M,Y,K总共4个Plates
                for (j = 0; j < FileList.Count; j++)
                {
                    if (!File.Exists(FileList[j].ToString()))
                    {
                        //找不到指定文件
                        continue;
                    }
                    string FileName = Path.GetFileName(FileList[j].ToString());
                    //检查RuleList[i]在FileName中的位置
                    int pos = 0;
                    while ((pos = FileName.IndexOf(RuleList[i], pos)) >= 0)
                    {
                        JobName = "(" + MapPlate[i];
                        PlatesNames[i] = FileList[j];
                        ColorNames.Clear();
                        ColorNames.Add(MapPlate[i]);
                        //提取公共部分，左右字符串，加到所有Plates后面去匹配
                        string ls = FileName.Substring(0, pos);
                        string rs = FileName.Substring(pos + RuleList[i].Length);
                        if (GetMatchedJob(ls, rs, i + 1))
                        {
                            MatchdFLag = true;
                            break;
                        }
                        // Steps past this occurrence so IndexOf finds the next one in the same
                        // name.
                        pos++;
                    }
                    //如果找到了，提高for的性能，跳出循环
                    if (MatchdFLag)
                    {
                        break;
                    }
                    // A plate file with no partner is cleared again, so a lone plate never forms a
                    // job.
                    PlatesNames[i] = "";
                }
                //找到了
                if (MatchdFLag)
                {
                    break;
                }
                PlatesNames[i] = "";
            }
            //从文件列表中删除作业中的文件
            int nFileCount = 0;
            // Matched plate files leave FileList so later GetJob calls cannot reuse them.
            // nFileCount stays 0 unless at least two plates matched, and then false is returned.
            for (i = 0; i < 4; i++)
            {
                if (PlatesNames[i].ToString().Length != 0)
                {
                    //从允许显示的文件列表中删除本
                    //版文件
                    if (FileList.Contains(PlatesNames[i]))
                        FileList.Remove(PlatesNames[i]);
                    nFileCount++;
                }
            }
            //如果没有找到，
            if (nFileCount < 1)
            {
                return false;
            }
            //再匹配作业中是否有Spot，SpotRule和LeftString,RightString
            //同样的级别
            string strRegex = Beldevo.Brabetra.Util.RegUtils.ParseRegex(RuleList);
            for (i = 0; i < FileList.Count; i++)
            {
                string FileName = Path.GetFileName(FileList[i].ToString());
                if (FileName.StartsWith(LeftString) && FileName.EndsWith(RightString))
                {
                    int s = LeftString.Length;
                    int e = FileName.Length - RightString.Length;
                    string spot = FileName.Substring(s, Math.Max(0, e - s));
                    // Each spot appends "S", so one spot after C and M ends as "(CMS)".
                    JobName += "S";
                    PlatesNames.Add(FileList[i]);
                    //正则表达式抽取Spot部分
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(spot, strRegex);
                    if (match.Success)
                    {
                        SpotNames.Add(match.Groups[1].Value);
                        ColorNames.Add(match.Groups[1].Value);
                    }
                    else
                    {
                        SpotNames.Add(spot);
                        ColorNames.Add(spot);
                    }
                    FileList.RemoveAt(i);
                    // Steps back after the removal so the file that moved into this index is
                    // checked next.
                    i--;
                }
            }
            JobName += ")";
            return true;
        }

        /// <summary>
        /// 根据c,m,y,k去猜测是否还有别的文件，是一组的
        /// </summary>
        /// <param name="leftStr">左串</param>
        /// <param name="rightStr">右串</param>
        /// <param name="start">匹配起始位置</param>
        /// <returns></returns>
        protected bool GetMatchedJob(string leftStr, string rightStr, int start)
        {
            // For each plate index from start to 3, looks for a file whose name, ignoring case, is
            // exactly left + rule + right, skipping paths already placed in PlatesNames. The first
            // such file per plate is recorded and its letter appended. LeftString and RightString
            // are set only here, on a hit, and the result is true if any later plate matched.
            int i = 0;
            int j = 0;
            bool MatchdFLag = false; //是否匹配到一个作业了
            for (i = start; i < 4; i++)
            {
                for (j = 0; j < FileList.Count; j++)
                {
                    if (!File.Exists(FileList[j].ToString()))
                    {
                        //找不到指定文件
                        continue;
                    }
                    string FileName = FileList[j].ToString();
                    if (PlatesNames.Contains(FileName))
                        continue;
                    FileName = Path.GetFileName(FileName);
                    string os = leftStr + RuleList[i] + rightStr;
                    if (0 == string.Compare(FileName, os, true))
                    {
                        JobName += MapPlate[i];
                        ColorNames.Add(MapPlate[i]);
                        LeftString = leftStr;
                        RightString = rightStr;
                        PlatesNames[i] = FileList[j];
                        MatchdFLag = true;
                        break;
                    }
                }
            }
            return MatchdFLag ? true : false;
        }
    }
    #endregion
}

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// Base for a filter chain: a subclass implements Filter and hands its result on through
    /// CallNext, which needs Next to be set first.
    /// </summary>
    public abstract class HFFileFilter : IHFFileFilter
    {
        public abstract IEnumerable<string> Filter(IEnumerable<string> files);

        protected IEnumerable<string> CallNext(IEnumerable<string> files)
        {
            System.Diagnostics.Debug.Assert(Next != null);
            return Next.Filter(files);
        }

        IHFFileFilter next;
        public IHFFileFilter Next
        {
            get
            {
                return next;
            }
            set
            {
                next = value;
            }
        }
    }

    /// <summary>
    /// Returns its input unchanged, so it can sit at the end of a chain as the last filter's Next.
    /// </summary>
    public class HFTerminalFilter : IHFFileFilter
    {
        #region IHFFileFilter 成员

        public IEnumerable<string> Filter(IEnumerable<string> files)
        {
            return files;
        }

        #endregion
    }
}
