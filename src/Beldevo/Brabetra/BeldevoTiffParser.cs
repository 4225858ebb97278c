/*
 * Groups TIFF files into print jobs using a tag string read from each file. CollectTiffInfo splits
 * every tag into six fields and appends them, with the file path, to seven parallel lists, so
 * index k in every list describes the same file. Each ApplyingRule call then builds one JobElement
 * from the first remaining entry and every entry whose five job fields equal it, and removes those
 * entries from all lists. Calling it until it returns false drains the lists one job at a time.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra
{
    class BeldevoTiff
    {
        /// <summary>
        /// Parallel per-file lists filled by CollectTiffInfo. They must stay the same length, so
        /// every add and every removal touches all seven.
        /// </summary>
        ArrayList JobIDArray;
        ArrayList JobNameArray;
        ArrayList PageIndexArray;
        ArrayList PagePreSep;
        ArrayList TotalPlatesNum;
        ArrayList PlatesNameArray;
        ArrayList FileNameArray;

        /// <summary>
        /// Holds the job built by the latest GetJob call, which the Job property returns.
        /// </summary>
        private JobElement m_job;

        public BeldevoTiff()
        {
            JobIDArray = new ArrayList();
            JobNameArray = new ArrayList();
            PagePreSep = new ArrayList();
            PageIndexArray = new ArrayList();
            TotalPlatesNum = new ArrayList();
            PlatesNameArray = new ArrayList();
            FileNameArray = new ArrayList();
            m_job.PlatesNames = new ArrayList();
            m_job.SpotNames = new ArrayList();
        }
        
        public bool ApplyingRule()
        {
            // These are cleared before each build because GetJob appends to them rather than
            // replacing them.
            m_job.PlatesNames.Clear();
            m_job.SpotNames.Clear();

            bool bRet = GetJob();
            return bRet;
        }
        
        //-- plates are sorted
        protected bool GetJob()
        {
            // An empty list means every collected file has been consumed, which is how callers
            // learn there are no more jobs.
            if (FileNameArray.Count == 0)
                return false;

            m_job.type = TiffType.BeldevoTiff;
            BeldevoTiffElement fe;
            
            string JobName = "";
            int plate_count = 0;
            int i;
            
            //-- initilize the PlatesNames to normal TIFFs
            for (i = 0; i < 4; i++)
            {
                // Slots 0 to 3 are reserved for cyan, magenta, yellow and black so a caller can
                // find a process plate by position. Spot plates go after them, in the same order
                // as SpotNames. A slot with no matching file stays an empty string.
                m_job.PlatesNames .Add("");
            }

            for (i = 0; i < FileNameArray.Count; i++)
            {
                // Entry 0 is the reference job and matches itself, so it is always sorted into a
                // slot. For example, with entries (job A, Cyan), (job B, Cyan) and (job A, Black),
                // i=0 fills slot 0, i=1 is skipped and i=2 fills slot 3, giving the letters "CK"
                // and a plate count of 2.
                if (IsMatch(0, i))
                {
                    if (PlatesNameArray[i].ToString().CompareTo("Cyan") == 0 || PlatesNameArray[i].ToString().CompareTo("C") == 0)
                    {
                        m_job.PlatesNames[0] = FileNameArray[i];
                        JobName += "C";
                    }
                    else if (PlatesNameArray[i].ToString().CompareTo("Magenta") == 0 || PlatesNameArray[i].ToString().CompareTo("M") == 0)
                    {
                        m_job.PlatesNames[1] = FileNameArray[i];
                        JobName += "M";
                    }
                    else if (PlatesNameArray[i].ToString().CompareTo("Yellow") == 0 || PlatesNameArray[i].ToString().CompareTo("Y") == 0)
                    {
                        m_job.PlatesNames[2] = FileNameArray[i];
                        JobName += "Y";
                    }
                    else if (PlatesNameArray[i].ToString().CompareTo("Black") == 0 || PlatesNameArray[i].ToString().CompareTo("K") == 0)
                    {
                        m_job.PlatesNames[3] = FileNameArray[i];
                        JobName += "K";
                    }
                    else
                    {
                        // An unrecognised plate name is treated as a spot colour, so PlatesNames[4
                        // + k] and SpotNames[k] describe the same plate.
                        m_job.PlatesNames.Add(FileNameArray[i]);
                        m_job.SpotNames.Add(PlatesNameArray[i]);
                        JobName += "S";
                    }

                    {
                        // Matched entries after the first are removed at once, and i is stepped
                        // back so the entry that shifts into position i is not skipped. Entry 0
                        // stays in place because its fields are still read below.
                        if (i > 0)
                        {
                            JobIDArray.RemoveAt(i);
                            JobNameArray.RemoveAt(i);
                            PagePreSep.RemoveAt(i);
                            PageIndexArray.RemoveAt(i);
                            PlatesNameArray.RemoveAt(i);
                            TotalPlatesNum.RemoveAt(i);
                            FileNameArray.RemoveAt(i);
                            i--;
                        }
                        plate_count++;

                    }
                }
            }

            // Example: job name "Daily", page index "3" and letters "CK" give "Daily_3(CK)".
            m_job.JobName = JobNameArray[0].ToString() + "_" + PageIndexArray[0]+"(" + JobName + ")";
                
            // TotalNum comes from the tag, while RealNum below counts the plates actually found,
            // so a caller can compare the two. int.Parse throws if the tag's total field is not an
            // integer.
            fe.TotalNum = int.Parse(TotalPlatesNum[0].ToString());
            fe.JobID = JobIDArray[0].ToString();
            fe.JobName = JobNameArray[0].ToString();
            fe.PageIndex = PageIndexArray[0].ToString();
            fe.PreSep = PagePreSep[0].ToString();
            m_job.BeldevoElement = fe;
            m_job.RealNum = plate_count;
                
            // Entry 0 is removed last, which finishes consuming this job, so the next call starts
            // from an entry of a different job.
            JobIDArray.RemoveAt(0);
            JobNameArray.RemoveAt(0);
            PagePreSep.RemoveAt(0);
            PageIndexArray.RemoveAt(0);
            PlatesNameArray.RemoveAt(0);
            TotalPlatesNum.RemoveAt(0);
            FileNameArray.RemoveAt(0);
            return true;
        }

        private bool IsMatch(int i, int j)
        {
            // Compares the five job fields with string.Compare, which is case-sensitive. The plate
            // name is not compared, so entries that differ only in plate belong to the same job.
            string pre = JobIDArray[i].ToString();
            string cur = JobIDArray[j].ToString();
            if (string.Compare(pre, cur) != 0)
                return false;
            pre = JobNameArray[i].ToString();
            cur = JobNameArray[j].ToString();
            if (string.Compare(pre, cur) != 0)
                return false;
            pre = PagePreSep[i].ToString();
            cur = PagePreSep[j].ToString();
            if (string.Compare(pre, cur) != 0)
                return false;
            pre = PageIndexArray[i].ToString();
            cur = PageIndexArray[j].ToString();
            if (string.Compare(pre, cur) != 0)
                return false;
            pre = TotalPlatesNum[i].ToString();
            cur = TotalPlatesNum[j].ToString();
            if (string.Compare(pre, cur) != 0)
                return false;
            return true;
        }

        public JobElement Job
        {
            get { return this.m_job; }
        }

        /// <summary>
        /// 收集tiff文件包含的信息，Job,pageInfo,separations
        /// </summary>
        /// <param name="FileList">待收集的tiff文件列表</param>
        /// <returns></returns>
        public bool CollectTiffInfo(ArrayList FileList)
        {
            // Stays false unless at least one file yields a non-empty tag.
            bool bRet = false;

            for(int i=0;i<FileList.Count;++i)
            {
                string strFilename = FileList[i].ToString();
                string tags = GetTiffInfo(strFilename);

                //-- skip other tiff format files
                if (tags == null || tags.Length == 0 )
                    continue;

                // Files without a tag were skipped above, so nothing is added for them and the
                // lists stay aligned.
                FileNameArray.Add(strFilename);

                string strInfo="";
                string strValue="";
                int index = 0;
                
                // The tag is read as backslash-separated fields in this order: job ID, job name,
                // PagePreSep value, page index, total plate count and plate name. Each of the six,
                // including the last, must be followed by a backslash, and anything after the
                // sixth is ignored. For example, "12\Daily\P\3\4\Cyan\" yields those six values in
                // that order.
                index = tags.IndexOf("\\");
                strValue = tags.Substring(0,index);
                JobIDArray.Add(strValue);
                strInfo = tags.Substring(index + 1);
                
                index = strInfo.IndexOf("\\");
                strValue = strInfo.Substring(0,index);
                JobNameArray.Add(strValue);
                strInfo = strInfo.Substring(index + 1);
                
                index = strInfo.IndexOf("\\");
                strValue = strInfo.Substring(0,index);
                PagePreSep.Add(strValue);
                strInfo = strInfo.Substring(index + 1);
                
                index = strInfo.IndexOf("\\");
                strValue = strInfo.Substring(0,index);
                PageIndexArray.Add(strValue);
                strInfo = strInfo.Substring(index + 1);
                
                index = strInfo.IndexOf("\\");
                strValue = strInfo.Substring(0,index);
                TotalPlatesNum.Add(strValue);
                strInfo = strInfo.Substring(index + 1);

                index = strInfo.IndexOf("\\");
                strValue = strInfo.Substring(0,index);
                PlatesNameArray.Add(strValue);
                strInfo = strInfo.Substring(index + 1);

                bRet = true;
            }
            return bRet;
        }

        //-- get all information in the bunner of beldevo tiffs
        string GetTiffInfo(string FileName)
        {
            // Reads the tag through the TIFFINFOLib COM component. CollectTiffInfo skips a file
            // when the result is null or empty.
            TIFFINFOLib.ITiffPageInfo tiffinfo = new TIFFINFOLib.TiffPageInfoClass();
            string strInfo;
            strInfo = tiffinfo.get_GetBeldevoTiffTag(FileName);
            return strInfo;
        }
    }

   
}
