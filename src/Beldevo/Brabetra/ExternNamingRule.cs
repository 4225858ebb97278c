/*
 * Reads a file-naming rule from an INI file and uses it to group image files into one color job.
 * ApplyingRule first filters each name with JudgeStepARule, which checks length limits and
 * include/exclude patterns. JudgeOtherRule then cuts the name into parts, builds a key from the
 * grouped parts and maps one part to a plate color through GetPlateName. The call for the first
 * file runs with bInit true and stores that key and the job name; every later file must produce
 * the same key to join the job. The order of use is to construct, optionally call LoadingRule to
 * replace the defaults, call ApplyingRule, then read JobName, PlateList and SPlateList.
 */
using System;
using System.Text;
using Beldevo.Brabetra.Util;
using System.Collections;
using System.IO;


namespace Beldevo.Brabetra
{
    /// <summary>
    /// Holds state across calls: m_strCompareParts and m_strJobName are set by the bInit call and
    /// read by the later ones, so one instance describes one job.
    /// </summary>
    class ExternNamingRule
    {
        /// <summary>
        /// Full path opened by LoadingRule; only an empty string makes LoadingRule return false.
        /// </summary>
        private string NamingRuleFile;//名称规则文件的路径

        //第一步 选择文件
        private int m_nMinFilenameLen;
        /// <summary>
        /// Inclusive upper bound on the bare file-name length; with the minimum above, the defaults
        /// allow 1 to 256, so a 257-character name fails JudgeStepARule.
        /// </summary>
        private int m_nMaxFilenameLen;
        /// <summary>
        /// Each entry is 'include files|operation|text'; a first field other than 'include files'
        /// makes the entry an exclude rule.
        /// </summary>
        private ArrayList m_SelFilesArray;
        /// <summary>
        /// Controls only the lower-casing in JudgeOtherRule; JudgeStepARule matches
        /// case-sensitively regardless.
        /// </summary>
        private bool m_bIsSensitive;
        /// <summary>
        /// When true, JudgeOtherRule reverses the name, delimiters and conditions, so parts are cut
        /// from the right end.
        /// </summary>
        private bool m_bReadFromRight;

        //第二步 分隔文件名
        private ArrayList m_PartArray;

        //第三步 选择颜色
        private int[] m_nGroupParts;
        /// <summary>
        /// Index of the split part that names the plate color; a value outside 0 to PartCount-1
        /// makes every file fail JudgeOtherRule.
        /// </summary>
        private int m_nPlateIndex;
        /// <summary>
        /// Chooses exact or case-insensitive matching of the plate part against the left side of
        /// each map entry.
        /// </summary>
        private bool m_bMapIsSensitive;
        /// <summary>
        /// 'input|output' pairs such as 'C|Cyan'; GetPlateName returns the output of the first
        /// matching input.
        /// </summary>
        private ArrayList m_MapArray;

        //第四步 显示和输出
        private string m_strDisplay;

        /// <summary>
        /// Key built by the first (bInit) call of JudgeOtherRule; later files are compared against
        /// it.
        /// </summary>
        private string m_strCompareParts;

        /// <summary>
        /// Set from the DisplayFormat template on the bInit call, then suffixed with the plate
        /// signature by ApplyingRule.
        /// </summary>
        private string m_strJobName;
        /// <summary>
        /// Slots 0-3 hold the Cyan, Magenta, Yellow and Black files and stay empty when absent;
        /// spot-color files follow from index 4.
        /// </summary>
        private ArrayList AllList;
        /// <summary>
        /// Holds spot plate names, or the bare file names of extra files for a process slot that is
        /// already filled.
        /// </summary>
        private ArrayList SpotList;

        public string CompareString//进行比较的字符
        {
            get { return m_strCompareParts; }
        }
        public ArrayList PlateList//所有的颜色
        {
            get { return AllList; }
        }
        public ArrayList SPlateList//所有的专色
        {
            get { return SpotList; }
        }

        public string JobName//job名
        {
            get { return m_strJobName; }
        }

        #region 构造函数以及构析函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="RuleFile">命名规则文件的全路径</param>
        public ExternNamingRule(string RuleFile)
        {
            NamingRuleFile = RuleFile;

            m_SelFilesArray=new ArrayList();
            m_PartArray = new ArrayList();
            m_MapArray = new ArrayList();
            AllList = new ArrayList();
            SpotList = new ArrayList();
            // Has 101 slots; SetDefault and LoadingRule fill indices 0-99 with -1, the end marker
            // at which the scan in JudgeOtherRule stops.
            m_nGroupParts = new int[100+1];

            // The defaults accept .tif and .tiff names and map C, M, Y and K to color names. They
            // leave m_PartArray empty, so JudgeOtherRule rejects every file until LoadingRule adds
            // Part entries.
            SetDefault();
        }
        ~ExternNamingRule()
        {
        }
        #endregion 构造函数以及构析函数



        protected void SetDefault()
        {
            m_nMinFilenameLen = 1;
            m_nMaxFilenameLen = 256;
            m_SelFilesArray.Add("include files|ending with|.tif");
            m_SelFilesArray.Add("include files|ending with|.tiff");
            m_bIsSensitive = false;
            m_bReadFromRight = false;
            int i = 0;
            for (i = 0; i < 100; i++)
            {
                m_nGroupParts[i] = -1;   //没有部分
            }
            m_nPlateIndex = 0;
            m_bMapIsSensitive = false;
            m_MapArray.Add("C|Cyan");
            m_MapArray.Add("M|Magenta");
            m_MapArray.Add("Y|Yellow");
            m_MapArray.Add("K|Black");
            m_strDisplay = "";
            m_strCompareParts = "";
            m_strJobName = "";
        }

        /// <summary>
        /// Reads keys from section NewNameRule. A missing file makes the StreamReader constructor
        /// throw, and the numeric keys (MinFilenameLen, MaxFilenameLen, PlateIndex) must be present
        /// and parse as integers, so only an empty path yields false.
        /// </summary>
        public bool LoadingRule()
        {
            if (NamingRuleFile.Length == 0)
            {
                return false;
            }

             StreamReader st = new StreamReader(NamingRuleFile, Encoding.Default);
             INIFileAccessor iniAccessor = new INIFileAccessor(st);


            iniAccessor.SetCurSection("NewNameRule");
            string strValue = "";
            strValue = iniAccessor.GetValue("MinFilenameLen");
            m_nMinFilenameLen = int.Parse(strValue);
            strValue = iniAccessor.GetValue("MaxFilenameLen");
            m_nMaxFilenameLen = int.Parse(strValue);
            int i = 0;
            // Reads SelFile0, SelFile1 and so on until the first index with no value, so the
            // numbering must be contiguous.
            while (true)
            {
                string strSelFileItem = "SelFile";
                strSelFileItem += i.ToString();
                strValue = iniAccessor.GetValue(strSelFileItem);
                if (strValue == null)
                {
                    break;
                }
                // The defaults are cleared only once a first entry exists; a file with no SelFile0
                // keeps the .tif/.tiff rules.
                if (i == 0) m_SelFilesArray.Clear();
                m_SelFilesArray.Add(strValue);
                i++;
            }
            strValue = iniAccessor.GetValue("IsSensitive");
            // Case-insensitive match; any other value, including a missing key, gives false.
            if (string.Compare(strValue, "true", true) == 0)
                m_bIsSensitive = true;
            else
                m_bIsSensitive = false;
            strValue = iniAccessor.GetValue("ReadFromRight");
            if (string.Compare(strValue, "true", true) == 0)
                m_bReadFromRight = true;
            else
                m_bReadFromRight = false;
            i = 0;
            // Part entries are appended without clearing, so a second LoadingRule call on the same
            // instance adds the parts again.
            while (true)
            {
                string strPartItem = "Part";
                strPartItem += i.ToString();
                strValue = iniAccessor.GetValue(strPartItem);
                if (strValue == null)
                {
                    break;
                }
                m_PartArray.Add(strValue);
                i++;
            }
            i = 0;
            // Resets the end markers so that a load with fewer GroupPart keys than the previous
            // one leaves no stale indices.
            for (i = 0; i < 100; i++)
            {
                m_nGroupParts[i] = -1;
            }
            i = 0;
            while (true)
            {
                string strGroupPartItem = "GroupPart";
                strGroupPartItem += i.ToString();
                strValue = iniAccessor.GetValue(strGroupPartItem);
                if (strValue == null) break;
                // GroupPart values are part indices; for example, GroupPart0=0 and GroupPart1=2
                // put parts 0 and 2 into the comparison key.
                m_nGroupParts[i] = int.Parse(strValue);
                i++;
            }
            strValue = iniAccessor.GetValue("PlateIndex");
            m_nPlateIndex = int.Parse(strValue);
            strValue = iniAccessor.GetValue("MapIsSensitive");
            // Unlike IsSensitive, this needs exactly the lower-case text 'true', and the key must
            // be present because CompareTo is called on the value.
            if (strValue.CompareTo("true") == 0)
                m_bMapIsSensitive = true;
            else
                m_bMapIsSensitive = false;
            i = 0;
            while (true)
            {
                string strMapItem = "Map";
                strMapItem += i.ToString();
                strValue = iniAccessor.GetValue(strMapItem);
                if (strValue == null) break;
                // As with SelFile, the default C/M/Y/K map stays unless Map0 exists.
                if (i == 0) m_MapArray.Clear();
                m_MapArray.Add(strValue);
                i++;
            }
            // Template in which each '<PartName>' is replaced by that part's text when the job
            // name is built.
            m_strDisplay = iniAccessor.GetValue("DisplayFormat");
            return true;
        }

        /// <summary>
        /// Returns false when FileName itself fails either rule; otherwise it collects FileName and
        /// every other matching FileList entry and fills AllList, SpotList and JobName. Results are
        /// appended to the existing lists, which nothing here clears.
        /// </summary>
        public bool ApplyingRule(string FileName, ArrayList FileList)
        {
            ArrayList TempList = new ArrayList();
            string strPart = "";
            if (!JudgeStepARule(FileName))
                return false;
            // bInit is true only here, so the key and display values of FileName become the
            // reference for the loop below.
            if (!JudgeOtherRule(FileName, true, ref strPart))
                return false;
            // Entries have the form 'path|plate' and are split again at the first '|' below.
            TempList.Add(FileName + "|" + strPart);
            int i;
            for (i = 0; i < FileList.Count; i++)
            {
                string CurFile = FileList[i].ToString();
                // Skips FileName itself, using a case-insensitive path comparison, because it was
                // added already.
                if (string.Compare(CurFile, FileName, true) == 0)
                    continue;
                if (!JudgeStepARule(CurFile))
                    continue;
                // A file whose grouped parts differ from the key of FileName returns false here
                // and is left out of the job.
                if (!JudgeOtherRule(CurFile, false, ref strPart))
                    continue;
                CurFile = CurFile + "|" + strPart;
                if (TempList.Contains(CurFile))//同一文件，没有必要两次添加
                    continue;
                TempList.Add(CurFile);
            }
            if (TempList.Count == 0)
                return false;
            // One letter per process slot, 'A' while empty; each spot plate appends 'S'. Example:
            // Cyan, Black and a plate named Orange give 'CAAKS'.
            System.Text.StringBuilder strPlate = new StringBuilder("AAAA");

            for (i = 0; i < 4; i++)
            {
                // Reserves the four process slots so that indices 0-3 can be assigned in any
                // order.
                AllList.Add("");
            }
            for (i = 0; i < TempList.Count; i++)
            {
                bool bSame = false; // 同样的版面,但文件名不一样
                bool bNew = false;
                string strfile = TempList[i].ToString();
                int ntemp = strfile.IndexOf("|");
                string strFullFileName = strfile.Substring(0, ntemp); //实际的完整文件名
                string strPlateAttr = strfile.Substring(ntemp + 1);   //文件附带的版面信息

                if (strPlateAttr.CompareTo("Cyan") == 0)
                {
                    // A second Cyan file leaves slot 0 unchanged and is sent to SpotList below by
                    // its file name.
                    if (strPlate[0] == 'C')
                    {
                        bSame = true;
                    }
                    else
                    {
                        bNew = true;
                        AllList[0] = strFullFileName;
                        strPlate[0] = 'C';
                    }
                }
                else if (strPlateAttr.CompareTo("Magenta") == 0)
                {
                    if (strPlate[1] == 'M')
                    {
                        bSame = true;
                    }
                    else
                    {
                        bNew = true;
                        AllList[1] = strFullFileName;
                        strPlate[1] = 'M';
                    }
                }
                else if (strPlateAttr.CompareTo("Yellow") == 0)
                {
                    if (strPlate[2] == 'Y')
                    {
                        bSame = true;
                    }
                    else
                    {
                        bNew = true;
                        AllList[2] = strFullFileName;
                        strPlate[2] = 'Y';
                    }
                }
                else if (strPlateAttr.CompareTo("Black") == 0)
                {
                    if (strPlate[3] == 'K')
                    {
                        bSame = true;
                    }
                    else
                    {
                        bNew = true;
                        AllList[3] = strFullFileName;
                        strPlate[3] = 'K';
                    }
                }
                else//专色
                {
                    // Any plate name other than the four process names is a spot plate, kept in
                    // list order after the process slots.
                    AllList.Add(strFullFileName);

                    strPlate.Append('S');
                }
                // Only entries that did not fill a slot reach SpotList: a spot plate adds its
                // mapped name, and a duplicate process plate adds its bare file name.
                if (bNew == false)
                {
                    if (bSame == false)
                    {
                        SpotList.Add(strPlateAttr);
                    }
                    else
                    {
                        string SpotName = Path.GetFileName(strFullFileName);
                        SpotList.Add(SpotName);
                    }
                }


            }

            // With DisplayFormat '<Job>' and a Job part 'abc', the result is 'abc(CAAKS)' for the
            // example above.
            m_strJobName = m_strJobName + "(" + strPlate.ToString() + ")";

            return true;
        }



        /// <summary>
        /// 根据文件的路径判断当前的文件是否在第一文件选择的范围内
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        private bool JudgeStepARule(string FilePath)
        {
            // With the default rules, 'page1.TIF' fails both case-sensitive 'ending with' checks
            // and is rejected, while 'page1.tif' passes.
            int i = 0, j = 0;
            string SimpleFileName = Path.GetFileName(FilePath);
            int FilenameSize = SimpleFileName.Length;//文件名的长度
            // Length is measured on the bare file name, without the directory.
            if (FilenameSize < m_nMinFilenameLen || FilenameSize > m_nMaxFilenameLen)
                return false;
            int Count = m_SelFilesArray.Count;             //文件名选择规则的数目
            string[] strInclude = new string[Count];
            string[] strOperation = new string[Count];
            string[] strCondition = new string[Count];

            for (i = 0; i < Count; i++)
            {
                string CurCondition = m_SelFilesArray[i].ToString();
                string ReplaceStrs = "|";
                char[] SplitChars = ReplaceStrs.ToCharArray();
                // Each rule needs at least three '|'-separated fields; a shorter entry makes the
                // indexing below throw.
                string[] ConditionParts = CurCondition.Split(SplitChars);
                for (j = 0; j < 3; j++)
                {
                    if (j == 0)
                    {
                        strInclude[i] = ConditionParts[j];
                    }
                    else if (j == 1)
                    {
                        strOperation[i] = ConditionParts[j];
                    }
                    else
                    {
                        strCondition[i] = ConditionParts[j];
                    }
                }
            }
            bool bFinalResult = false;
            bool CurResult = false;
            for (i = 0; i < Count; i++)
            {
                CurResult = false;//为每一个选择规则确定是否满足该项
                // An unknown operation matches nothing, so its rule has no effect.
                switch (strOperation[i])
                {
                    case "ending with":
                        CurResult = SimpleFileName.EndsWith(strCondition[i]);
                        break;
                    case "beginning with":
                        CurResult = SimpleFileName.StartsWith(strCondition[i]);
                        break;
                    case "containing text":
                        CurResult = SimpleFileName.Contains(strCondition[i]);
                        break;
                    case "named":
                        CurResult = SimpleFileName.Equals(strCondition[i]);
                        break;
                }
                // Any matching include rule sets the result, but a matching exclude rule returns
                // false at once, even if an earlier include rule matched; a name that matches no
                // rule is rejected.
                if (CurResult == true)//该项满足某一规则
                {
                    if (strInclude[i].CompareTo("include files") == 0)//添加到列表 
                     bFinalResult = true;
                    else
                    {
                        bFinalResult = false;
                        break;
                    }
                }
            }
            return bFinalResult;
        }

        /// <param name="FilePath">到Rip传入的完整路径</param>
        /// <param name="bInit">是否第一次运行本方法，传入true，其他的传入false</param>
        /// <param name="strPlateName">传回的标志此版面的颜色名称</param>
        private bool JudgeOtherRule(string FilePath, bool bInit, ref string strPlateName)
        {
            bool bResult = false;
            int i = 0, j = 0;
            int PartCount = m_PartArray.Count;
            // With no Part entries no key can be built, so every file is rejected.
            if (PartCount == 0)
                return false;
            string[] strPartNames = new string[PartCount];
            bool[] bIncludeDelimiter = new bool[PartCount];
            string[] strPartMethods = new string[PartCount];
            string[] strPartConditions = new string[PartCount];
            string[] strPartDelimiters = new string[PartCount];
            string[] strPartMapto = new string[PartCount];
            string[] strTempParts = new string[PartCount];
            // Each Part entry needs six '|'-separated fields: name, method, separator type,
            // condition word, custom delimiter, and 'with' (or anything else) for keeping the
            // delimiter in the part.
            for (i = 0; i < PartCount; i++)
            {
                string CurPart = m_PartArray[i].ToString();
                string ReplaceStrs = "|";
                char[] SplitChars = ReplaceStrs.ToCharArray();
                string[] CurPartParts = CurPart.Split(SplitChars);
                for (j = 0; j < 6; j++)
                {
                    switch (j)
                    {
                        case 0://读取Part名称
                            strPartNames[i] = CurPartParts[j];
                            break;
                        case 5://读取是否包含分隔符
                            if (string.Compare(CurPartParts[j], "with", true) == 0)
                                bIncludeDelimiter[i] = true;
                            else
                                bIncludeDelimiter[i] = false;
                            break;
                        case 1://读取将部分定义为何种类型
                            strPartMethods[i] = CurPartParts[j];
                            break;
                        case 3://读取字符类型定义
                            strPartConditions[i] = CurPartParts[j];
                            break;
                        case 2://读取分隔符类型
                            strPartMapto[i] = CurPartParts[j];
                            break;
                        case 4://读取分隔符
                            strPartDelimiters[i] = CurPartParts[j];
                            break;
                    }
                }
                // The five named separator types override field 4; any other type, apart from the
                // special ones handled below, keeps field 4 as a literal delimiter.
                switch (strPartMapto[i])//将分隔符映射至相应的符号
                {
                    case "to '.'(fullstop) separator":
                        strPartDelimiters[i] = ".";
                        break;
                    case "to '-'(hyphen) separator":
                        strPartDelimiters[i] = "-";
                        break;
                    case "to '_'(underscore) separator":
                        strPartDelimiters[i] = "_";
                        break;
                    case "to '$'(dollar) separator":
                        strPartDelimiters[i] = "$";
                        break;
                    case "to ' '(space) separator":
                        strPartDelimiters[i] = " ";
                        break;
                }
            }
            string[] strParts = new string[PartCount];
            string strSimpleFileName = Path.GetFileName(FilePath);
            // Two copies are cut in step. strSimpleFileName is lower-cased when matching is
            // insensitive and drives matching and the key, while strTempSimpleFileName keeps the
            // original case for the numbers check, the plate name and the job name.
            string strTempSimpleFileName = strSimpleFileName;
            if (!m_bIsSensitive)//不区分大小写
            {
                strSimpleFileName = strSimpleFileName.ToLower();
                for (i = 0; i < PartCount; i++)
                {
                    strPartDelimiters[i] = strPartDelimiters[i].ToLower();
                    strPartConditions[i] = strPartConditions[i].ToLower();
                }
            }
            if (m_bReadFromRight)//从指定位置倒来读
            {
                // Reversing the name, delimiters and conditions lets the same left-to-right
                // cutting below work from the right end.
                strSimpleFileName = ReverseString(strSimpleFileName);
                strTempSimpleFileName = ReverseString(strTempSimpleFileName);
                for (i = 0; i < PartCount; i++)
                {
                    strPartDelimiters[i] = ReverseString(strPartDelimiters[i]);
                    strPartConditions[i] = ReverseString(strPartConditions[i]);
                }
            }
            for (i = 0; i < PartCount; i++)
            {
                switch (strPartMapto[i])
                {
                    case "to end of string":
                        // 'to end of string' takes the whole remainder and is allowed only as the
                        // last part.
                        if (i != (PartCount - 1))
                            return false;
                        strParts[i] = strSimpleFileName;
                        strTempParts[i] = strTempSimpleFileName;
                        break;
                    case "to numeric separator":
                        // Finds the first digit. The digit is consumed in both branches but kept
                        // in the part only with 'with'; for example, 'abc12' gives part 'abc' and
                        // remainder '2'.
                        for (j = 0; j < strSimpleFileName.Length; j++)
                        {
                            if (strSimpleFileName[j] >= '0' && strSimpleFileName[j] <= '9')
                                break;
                        }
                        if (j == strSimpleFileName.Length)
                            return false;
                        if (bIncludeDelimiter[i])
                        {
                            strParts[i] = strSimpleFileName.Substring(0, (j + 1));
                            strTempParts[i] = strTempSimpleFileName.Substring(0, (j + 1));
                        }
                        else
                        {
                            strParts[i] = strSimpleFileName.Substring(0, j);
                            strTempParts[i] = strTempSimpleFileName.Substring(0, j);
                        }
                        strSimpleFileName = strSimpleFileName.Substring(j + 1);
                        strTempSimpleFileName = strTempSimpleFileName.Substring(j + 1);
                        break;
                    case "to non-numeric separator":
                        // Mirrors the numeric case: '12_x' gives part '12' and remainder 'x', with
                        // the '_' dropped unless 'with' is set.
                        for (j = 0; j < strSimpleFileName.Length; j++)
                        {
                            if (strSimpleFileName[j] < '0' || strSimpleFileName[j] > '9')
                                break;
                        }
                        if (j == strSimpleFileName.Length)
                            return false;
                        if (bIncludeDelimiter[i])
                        {
                            strParts[i] = strSimpleFileName.Substring(0, (j + 1));
                            strTempParts[i] = strTempSimpleFileName.Substring(0, (j + 1));
                        }
                        else
                        {
                            strParts[i] = strSimpleFileName.Substring(0, j);
                            strTempParts[i] = strTempSimpleFileName.Substring(0, j);
                        }
                        strSimpleFileName = strSimpleFileName.Substring(j + 1);
                        strTempSimpleFileName = strTempSimpleFileName.Substring(j + 1);
                        break;
                    default:
                        // In the delimiter case, 'job_c.tif' with an underscore separator gives
                        // part 'job' and remainder 'c.tif'; a name without the delimiter fails.
                        if (strSimpleFileName.IndexOf(strPartDelimiters[i]) == -1)
                            return false;
                        if (bIncludeDelimiter[i])
                        {
                            j = strSimpleFileName.IndexOf(strPartDelimiters[i]);
                            strParts[i] = strSimpleFileName.Substring(0, j) + strPartDelimiters[i];
                            strTempParts[i] = strTempSimpleFileName.Substring(0, j) + strPartDelimiters[i];
                            j = j + strPartDelimiters[i].Length;
                        }
                        else
                        {
                            j = strSimpleFileName.IndexOf(strPartDelimiters[i]);
                            strParts[i] = strSimpleFileName.Substring(0, j);
                            strTempParts[i] = strTempSimpleFileName.Substring(0, j);
                            j = j + strPartDelimiters[i].Length;
                        }
                        strSimpleFileName = strSimpleFileName.Substring(j);
                        strTempSimpleFileName = strTempSimpleFileName.Substring(j);
                        break;
                }
                // 'numbers only' tests the original-case part. 'specific words' compares the
                // matching copy with the condition, which was lowered or reversed the same way,
                // and any other method accepts.
                switch (strPartMethods[i])
                {
                    case "any charactor":
                        break;
                    case "numbers only":
                        for (j = 0; j < strTempParts[i].Length; j++)
                        {
                            if (strTempParts[i][j] < '0' || strTempParts[i][j] > '9')
                                return false;
                        }
                        break;
                    case "specific words":
                        if (strParts[i].CompareTo(strPartConditions[i]) == 0)
                            break;
                        else
                            return false;
                }
            }
            // Only the original-case parts are turned back; strParts stay reversed, and the key
            // stays consistent because every file is reversed the same way.
            if (m_bReadFromRight)//逆序位串
            {
                for (i = 0; i < PartCount; i++)
                {
                    strTempParts[i] = ReverseString(strTempParts[i]);
                }
            }
            int[] Checkgroup = new int[PartCount];
            i = 0;
            // Marks the grouped part indices up to the -1 marker; indices at or beyond PartCount
            // are ignored, and a rule with no GroupPart entries rejects the file.
            while (true)
            {
                j = m_nGroupParts[i];
                if (j == -1)
                    break;
                if (j < PartCount)
                    Checkgroup[j] = 1;
                i++;
            }
            if (i == 0)
                return false;
            string strComParts = "";
            // The key has one '|'-terminated field per part, left empty for ungrouped parts; for
            // example, parts 'job' and 'c' with group {0} give 'job||'.
            for (i = 0; i < PartCount; i++)
            {
                if (Checkgroup[i] == 1)
                {
                    strComParts += strParts[i];
                }
                strComParts += "|";
            }
            // The first call stores the key; later calls succeed only with an identical key.
            if (bInit)
            {
                m_strCompareParts = strComParts;
                bResult = true;
            }
            else
            {
                if (strComParts.CompareTo(m_strCompareParts) == 0)
                    bResult = true;
                else
                    bResult = false;
            }
            // This range check comes after the key is stored, so an out-of-range PlateIndex on the
            // first call still sets m_strCompareParts before returning false.
            if (m_nPlateIndex < 0 || m_nPlateIndex >= PartCount)
                return false;
            // The plate name comes from the original-case part; for example, 'C' becomes 'Cyan'
            // with the default map.
            strPlateName = GetPlateName(strTempParts[m_nPlateIndex]);

            if (bInit)
            {
                // Built only on the first call: each '<PartName>' in DisplayFormat becomes the
                // original-case part text, so '<Job>_x' with Job 'abc' gives 'abc_x'.
                m_strJobName = m_strDisplay;
                for (i = 0; i < PartCount; i++)
                {
                    string strObj = "<" + strPartNames[i] + ">";
                    m_strJobName = m_strJobName.Replace(strObj, strTempParts[i]);
                }
            }

            // A later file with a different key still gets strPlateName set, but returns false.
            return bResult;
        }

        /// <summary>
        /// Returns the output side of the first map entry whose input equals PlateIn. With no match
        /// it returns the part text itself, which ApplyingRule then treats as a spot plate. Each
        /// map entry needs a '|'.
        /// </summary>
        private string GetPlateName(string PlateIn)
        {
            string CurMap;
            string InPlate;
            string OutPlate;
            int CountMaps = m_MapArray.Count;
            int i = 0;
            for (i = 0; i < CountMaps; i++)
            {
                CurMap = m_MapArray[i].ToString();
                int index = CurMap.IndexOf("|");
                InPlate = CurMap.Substring(0, index);
                OutPlate = CurMap.Substring(index + 1);
                if (m_bMapIsSensitive)//对大小写敏感
                {
                    if (string.Compare(PlateIn, InPlate, false) == 0)//一个确切的颜色
                        return OutPlate;
                }
                else
                {
                    if (string.Compare(PlateIn, InPlate, true) == 0)
                        return OutPlate;
                }
            }
            return PlateIn;
        }

        /// <summary>
        /// 逆转字符串的位置
        /// </summary>
        /// <param name="Str">需要逆转的字符串</param>
        public static string ReverseString(string Str)
        {
            // For example, 'abc' becomes 'cba'; a null argument throws on Length.
            if (Str.Length == 0)
                return "";
            int i;
            int Length = Str.Length;
            // The buffer is first filled with one space per character so that the indexed writes
            // below have slots to overwrite.
            StringBuilder TempStr = new StringBuilder("");
            string strTemp = " ";
            for (i = Length - 1; i >= 0; i--)
            {
                TempStr.Append(strTemp.ToCharArray());
            }
            int c = 0;
            for (i = Length - 1; i >= 0; i--)
            {
                TempStr[c] = Str[i];
                c++;
            }
            return TempStr.ToString();
        }
    }
}
