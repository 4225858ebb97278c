/*
 * Classifies file names into jobs using substring rules. LoadRule splits a ';'-separated rule
 * string, whose first four entries stand for cyan, magenta, yellow and black, and keeps a
 * reference to the caller's file list. Each GetJob call finds files whose names differ only by two
 * or more of these rules. It then gathers every other file with the same text before and after the
 * rule as a spot plate and removes them all from that list. Name, AllPlates and Spots then
 * describe that job, while ParseBasicRule separately joins rule names from an ini file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Beldevo.Brabetra.Util;

/*
 * 实现灵活的文件命名规则
 */  
namespace Beldevo.Brabetra
{
    class NamingRule
    {
        /// <summary>
        /// Slots 0 to 3 hold the C, M, Y and K files, and spot files follow in the same order as
        /// SpotNames.
        /// </summary>
        ArrayList PlatesNames;
        ArrayList SpotNames;

        string[] RuleList;
        ArrayList FileList;
        /// <summary>
        /// Text before and after the rule in the matched file name. With JobName these form Name,
        /// for example "p1" + "(CKS)" + ".tif".
        /// </summary>
        string LeftString;
        string RightString;

        string JobName;
        /// <summary>
        /// Holds the letter for each of the first four rules and is used to build JobName.
        /// </summary>
        ArrayList MapPlate;

        public NamingRule()
        {
            PlatesNames = new ArrayList();
            SpotNames = new ArrayList();
            MapPlate = new ArrayList();
        }

         /// <summary>     
         /// 文件命命规则 解析文件命名规则表，
         /// </summary>     
         /// <param name="nameRule">规则文件，ini格式</param> 
         /// <returns>规则名字符串</returns>     
        public static string ParseBasicRule(string nameRule)
        {
            // Reads sections BasicRule1, BasicRule2 and so on until one has no "name" key, joining
            // the names with "|". For example, two sections named A and B give "A|B". Any
            // exception ends the read and returns what was gathered so far, which may be an empty
            // string.
            string strRet = "";
            try 
            {
                System.IO.StreamReader namingReader = new StreamReader(nameRule,System.Text.Encoding.Default);
                INIFileAccessor namingAccessor = new INIFileAccessor(namingReader);
                int i = 1;
                string section = "BasicRule" + i.ToString();
                string name = null;
                while ((name = namingAccessor.GetValue(section, "name")) != null)
                {
                    if (i==1)
                        strRet += name;
                    else
                    {
                        strRet += "|";
                        strRet += name;
                    }
                    i++;
                    section = "BasicRule" + i.ToString();
                }
            }
            catch
            {                
            }
            return strRet;
        }

        public ArrayList AllPlates
        {
            get { return this.PlatesNames; }
        }

        public ArrayList Spots
        {
            get {return this.SpotNames;}
        }
        
        public string Name
        {
            get {return this.LeftString+this.JobName+this.RightString;}
        }

        /// <summary>
        /// 加载命名规则，准备使用命名规则对文件进行分类
        /// </summary>
        /// <param name="Rule">标准规则"R1;R2;R3;R4。。。。"</param>
        /// <param name="fileList">待分类的File列表</param>
        /// <returns></returns>
        public bool LoadRule(string Rule, ArrayList fileList)
        {
            // An empty rule string leaves the earlier state untouched and returns false.
            if (Rule.Length == 0)
                return false;
            PlatesNames.Clear();
            SpotNames.Clear();
            MapPlate.Clear();

            char[] separater = { ';' };
            RuleList = Rule.Split(separater);
            // The list is stored by reference, so files that GetJob assigns to a job are removed
            // from the caller's own list.
            FileList = fileList;
            JobName = "";

            //-- 按灰度阀值优先的四色规则
            MapPlate.Add("C");
            MapPlate.Add("M");
            MapPlate.Add("Y");
            MapPlate.Add("K");

            return true;
        }

        /// <summary>
        /// 获取Job和其对应的spot列表
        /// </summary>
        /// <returns>true if found; false, others</returns>
        public bool GetJob()
        {
            // Finds at most one job per call, so callers can repeat it until it returns false. The
            // search needs at least four rule entries, because rules 0 to 3 are indexed directly.
            JobName = "";
            LeftString = "";
            RightString = "";
            PlatesNames.Clear();
            SpotNames.Clear();
            
            
            int i = 0;
            int j = 0;

            for (i = 0; i < 4; i++)
            {
                PlatesNames.Add("");    // 初始化 四个tiff
            }

            bool bFound = false;
            for (i = 0; i < 4; i++)     // 命名规则总数
            {
                for (j = 0; j < this.FileList.Count; j++)
                {
                    if (File.Exists(this.FileList[j].ToString()) == false)
                        continue;

                    string strFile = Path.GetFileName(this.FileList[j].ToString());   // 文件名，不考虑目录
                    int index = 0;
                    // Every occurrence of the rule in the name is tried, because the rule text may
                    // also appear in the job's own part of the name.
                    while ((index = strFile.IndexOf((string)this.RuleList[i], index)) >= 0)
                    {
                        // JobName restarts with each attempt, so letters from a failed attempt do
                        // not carry over.
                        this.JobName = "(" + this.MapPlate[i];
                        this.PlatesNames[i] = this.FileList[j];

                        string strLeft = strFile.Substring(0, index);
                        string strRight = strFile.Substring(index + this.RuleList[i].Length);

                        // A plate only counts when some later rule also matches. For example, with
                        // rules "_C;_M;_Y;_K" and files "p1_C.tif" and "p1_K.tif", rule 0 splits
                        // "p1_C.tif" into "p1" and ".tif", and GetMatchedJob finds "p1_K.tif" for
                        // rule 3, giving "(CK". A file that matches only the last rule never
                        // starts a job, because no later rule is left to check.
                        if (GetMatchedJob(strLeft, strRight, i + 1) == true)
                        {
                            bFound = true;
                            break;
                        }
                        //-- adjust index
                        index++;
                    }

                    if (bFound == true)
                    {
                        break;
                    }
                    else
                        this.PlatesNames[i] = "";
                }

                if (bFound == true)
                {
                    break;
                }
                else
                    this.PlatesNames[i] = "";
            }
            //-- get found plate count
            int count = 0;
            for (i = 0; i < 4; i++)
            {
                // Assigned plates are dropped from FileList so that the spot pass below and later
                // calls do not reuse them.
                if (this.PlatesNames[i].ToString().Length != 0)
                {
                    if (this.FileList.Contains(this.PlatesNames[i]))
                        this.FileList.Remove(this.PlatesNames[i]);
                    count++;
                }
            }
            // Without a found pair every slot has been cleared, so count is zero and no file was
            // removed.
            if (count < 1)
                return false;
            
            string strExp = RegUtils.ParseRegex(this.RuleList);
            for (i = 0; i < this.FileList.Count; i++)
            {
                string strFile = Path.GetFileName(this.FileList[i].ToString());   
                // Any remaining file with the same surrounding text is a spot plate; "p1_Red.tif"
                // gives the middle text "_Red". The spot name is the first group of the pattern
                // built from the rules when that pattern matches, and otherwise the whole middle
                // text.
                if (strFile.StartsWith(this.LeftString) && strFile.EndsWith(this.RightString) )
                {
                    int leftNum = this.LeftString.Length;
                    int rightIndex = strFile.Length - this.RightString.Length;
                    string strTemp = strFile.Substring(leftNum, rightIndex - leftNum);

                    this.JobName += "S";
                    this.PlatesNames.Add(this.FileList[i]);
                    Match mc = Regex.Match(strTemp, strExp);
                    if (mc.Success)
                        this.SpotNames.Add(mc.Groups[1].Value);
                    else
                        this.SpotNames.Add(strTemp);
                    // Items are removed while walking forward, so i is stepped back to visit the
                    // element that shifts into this place.
                    this.FileList.RemoveAt(i);
                    i--;
                }
            }
            //-- ends the job name
            this.JobName += ")";
            return true;

        }
        
        /// <summary>
        /// Searches rules start to 3 for files named leftStr + rule + rightStr, ignoring case and
        /// skipping files already placed. It does not stop at the first rule that matches, so one
        /// call can fill several process slots. Each hit records the surrounding text used by Name.
        /// </summary>
        protected bool GetMatchedJob(string leftStr, string rightStr , int start)
        {
            int k = 0;
            int i = 0;

            bool IsFound = false;
            for (k = start; k < 4; k++)
            {
                for (i = 0; i < this.FileList.Count; i++)
                {
                    if (File.Exists(this.FileList[i].ToString()) == false)
                        continue;
                    string str = this.FileList[i].ToString();

                    if (this.PlatesNames.Contains(str))
                        continue;

                    string strFile = Path.GetFileName(str);   
                    string strTemp = leftStr + this.RuleList[k] + rightStr;
                    if (string.Compare(strFile, strTemp, true) == 0)
                    {
                        this.JobName += this.MapPlate[k];
                        this.LeftString = leftStr;
                        this.RightString = rightStr;
                        this.PlatesNames[k] = this.FileList[i];
                        IsFound = true;
                        break;
                    }
                }
            }
            if (IsFound == true)
                return true;
            else
                return false;
        }
    }
}
