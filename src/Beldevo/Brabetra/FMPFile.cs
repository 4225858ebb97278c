/*
 * Groups the separation plate files of a print output folder into one job and builds a display
 * name that lists the colors found. Each .fmp plate has a sibling .prn or .pnd settings file in
 * INI form: its Job section gives the source file, page and separation, and its Job ParamTemplate
 * section gives the work setting. GetJob starts from one plate and searches neighbouring
 * hexadecimal file numbers for plates with the same file, page and setting. GetSepJob takes a
 * prepared list and keeps its leading run of consecutive pages. Both methods reset and then fill
 * the plate list, the spot list and the name, which the properties return.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra
{
	/// <summary>
	/// FMPFile.
	/// </summary>
    internal class FMPFile
    {
        /// <summary>
        /// These hold the results of the last GetJob or GetSepJob call; both methods clear them
        /// first, so values from an earlier call do not survive.
        /// </summary>
        private string JobName;
        private ArrayList PlatesNames;
        private ArrayList SpotNames;
        public FMPFile()
        {
            PlatesNames = new System.Collections.ArrayList();
            SpotNames = new System.Collections.ArrayList();
        }
        //Get Job of Element
        public bool GetJob(string FileName)
        {
            PlatesNames.Clear(); 
            SpotNames.Clear();
            JobName = "";
            // The extension check is case-sensitive, so a plate named 0000001A.FMP is rejected.
            if (Path.GetExtension(FileName).CompareTo(".fmp") != 0) return false;

            string strPrinterExt = "";
            string basefilename = Path.GetFileNameWithoutExtension(FileName);
            // The base name must be hexadecimal or int.Parse throws FormatException; for example,
            // 0000001A gives 26.
            int fmpid = int.Parse(basefilename, System.Globalization.NumberStyles.AllowHexSpecifier);
            string FmpDir = Path.GetDirectoryName(FileName);
            string PrnFile = basefilename + ".prn";
            PrnFile = Path.Combine(FmpDir, PrnFile);
            string PndFile = basefilename + ".pnd";
            PndFile = Path.Combine(FmpDir, PndFile);
            // The .prn file is preferred when both exist, and the extension chosen here is then
            // used for every neighbour looked up below.
            if (!File.Exists(PrnFile) && !File.Exists(PndFile)) return false;

            if (File.Exists(PrnFile))
            {
                strPrinterExt = ".prn";
            }
            else
            {
                strPrinterExt = ".pnd";
                PrnFile = PndFile;
            }
            string strUserFilePath = "";
            string  strPageNo = "";
            string  strWorkSetting = "";

            {
                // The starting plate's settings are the reference that every neighbouring plate
                // must match.
                StreamReader PrnReader = new StreamReader(PrnFile, Encoding.Default);
                INIFileAccessor PrnFileIni = new INIFileAccessor(PrnReader);
                strUserFilePath = PrnFileIni.GetValue("Job", "UserFilePath");
                strPageNo = PrnFileIni.GetValue("Job", "PageNo");
                strWorkSetting = PrnFileIni.GetValue("Job ParamTemplate", "Name");
                PrnReader.Close();
            }
            // The job name starts as the file-name part of the source path, so
            // C:\work\Brochure.pdf gives Brochure.pdf.
            JobName = Path.GetFileName(strUserFilePath);
            int ifmpid = 0;
            string strPopItemPrn;
            // Slots 0 to 3 hold the decimal plate numbers for cyan, magenta, yellow and black as
            // strings, with an empty string meaning not found. Each spot plate found is appended
            // after them, in the same order as SpotNames.
            ArrayList arrSeparation = new ArrayList();
            for (ifmpid = 0; ifmpid < 4; ifmpid++) // C M Y K
            {
                arrSeparation.Add("");
            }
            // iDir takes the value -1 and then 1, so the search runs downward and then upward from
            // the starting number, which is visited in both passes.
            for (int iDir = -1; iDir < 2; iDir += 2)
            {
                // Going downward the upper bound never applies, so the scan can run all the way to
                // 1; going upward it covers the starting number and the 31 after it. With 26 that
                // means 26 down to 1, then 26 up to 57. Missing numbers are skipped, and the first
                // existing settings file that belongs to a different job ends the search in that
                // direction.
                for (ifmpid = fmpid; (ifmpid < fmpid + 32) && (ifmpid > 0); ifmpid = ifmpid + iDir)
                {
                    string strPop = String.Format("{0:X8}{1}", ifmpid, strPrinterExt);
                    strPopItemPrn = Path.Combine(FmpDir, strPop);
                    if (File.Exists(strPopItemPrn))
                    {
                        StreamReader reader2 = new StreamReader(strPopItemPrn, Encoding.Default);
                        INIFileAccessor file2 = new INIFileAccessor(reader2);
                        string strItemUserFilePath = file2.GetValue("Job", "UserFilePath");
                        string strItemPageNo = file2.GetValue("Job", "PageNo");
                        string strItemWorkSetting = file2.GetValue("Job ParamTemplate", "Name");
                        string strSeparation = file2.GetValue("Job", "Separation");
                        reader2.Close();
                        // Source path, page and template are compared ignoring case.
                        if (String.Compare(strItemUserFilePath, strUserFilePath, true) == 0 && String.Compare(strItemPageNo, strPageNo, true) == 0 && String.Compare(strItemWorkSetting, strWorkSetting, true) == 0)
                        {
                             if (String.Compare(strSeparation, "Cyan", true) == 0)
                            {
                                // The first plate found for a process color is kept. Later plates
                                // with the same separation are skipped without ending the search.
                                if (arrSeparation[0].ToString().Length != 0) continue;
                                arrSeparation[0] = ifmpid.ToString();
                            }
                            else if (String.Compare(strSeparation, "Magenta", true) == 0)
                            {
                                if (arrSeparation[1].ToString().Length != 0) continue;
                                arrSeparation[1] = ifmpid.ToString();
                            }
                            else if (String.Compare(strSeparation, "Yellow", true) == 0)
                            {
                                if (arrSeparation[2].ToString().Length != 0) continue;
                                arrSeparation[2] = ifmpid.ToString();
                            }
                            else if (String.Compare(strSeparation, "Black", true) == 0)
                            {
                                if (arrSeparation[3].ToString().Length != 0) continue;
                                arrSeparation[3] = ifmpid.ToString();
                            }
                            else 
                            {
                                // Any other separation name counts as a spot color and is added
                                // once per name, which also stops the second visit of the starting
                                // plate from adding it twice.
                                if (!SpotNames.Contains(strSeparation))
                                {
                                    string iIndex = ifmpid.ToString();
                                    arrSeparation.Add(iIndex);
                                    SpotNames.Add(strSeparation);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            // Here nothing was found, because only the four empty process slots exist. The result
            // is cleared, but the method still returns true; this happens, for instance, when the
            // starting number is 0, since both loops then stop at once.
            if (arrSeparation[0].ToString().Length == 0 && arrSeparation[1].ToString().Length == 0
                && arrSeparation[2].ToString().Length == 0 && arrSeparation[3].ToString().Length == 0
                && arrSeparation.Count == 4)
            {
                JobName = ""; 
                SpotNames.Clear(); 
                PlatesNames.Clear(); 
            }
            else
            {
                // The name gets _P, the page number and one letter per plate in slot order, with S
                // for each spot. For example, cyan, black and one spot on page 3 of Brochure.pdf
                // give Brochure.pdf_P3(CKS).
                string[] delimiterChars = { "C", "M", "Y", "K" };
                JobName += "_P";
                JobName += strPageNo;
                JobName += "(";
                for (ifmpid = 0; ifmpid < arrSeparation.Count; ifmpid++)
                {
                    // PlatesNames keeps fixed positions for the four process colors, with an empty
                    // string for a missing one, followed by one path per spot. Plate numbers are
                    // turned back into eight uppercase hex digits plus .fmp, so 26 becomes
                    // 0000001A.fmp.
                    if (arrSeparation[ifmpid].ToString().Length != 0)
                    {
                        if (ifmpid < 4)
                        {
                            int fmpId = int.Parse(arrSeparation[ifmpid].ToString());
                            string popItem = String.Format("{0:X8}", fmpId);
                            popItem = popItem + ".fmp";
                            string popItemFmp = Path.Combine(FmpDir, popItem);
                            PlatesNames.Add(popItemFmp);
                            JobName += delimiterChars[ifmpid];
                        }
                        else
                        {
                            int fmpId = int.Parse(arrSeparation[ifmpid].ToString());
                            string popItem = String.Format("{0:X8}", fmpId);
                            popItem = popItem + ".fmp";
                            string popItemFmp = Path.Combine(FmpDir, popItem);
                            PlatesNames.Add(popItemFmp);
                            JobName += "S";
                        }
                    }
                    else
                    {
                        PlatesNames.Add("");
                    }
                }
                JobName+=")";
            }
            return true;
        }
        /// <summary>
        /// Removes from the caller's own list every plate that has neither a .prn nor a .pnd file,
        /// then reads the settings of each remaining plate into four parallel lists indexed like
        /// that list.
        /// </summary>
        public bool GetSepJob(ArrayList SepFmpList)
        {
            PlatesNames.Clear(); 
            SpotNames.Clear();
            JobName = "";

            ArrayList arrUserfile = new ArrayList();
            ArrayList arrWorkSetting = new ArrayList();
            ArrayList arrSpecial = new ArrayList();
            ArrayList arrPageNo = new ArrayList();

            string[] delimiterChars = {"C","M","Y","K"}; 
            int[] fmpOriders = new int[4];
            int i;
            for (i = 0; i < SepFmpList.Count; i++)
            {
                string fmp = SepFmpList[i].ToString();
                string strPrn = Path.ChangeExtension(fmp, ".prn");
                string strPnd = Path.ChangeExtension(fmp, ".pnd");
                if (!File.Exists(strPrn))
                {
                    // RemoveAt(i--) followed by continue keeps i on the same index, which now
                    // holds the next entry.
                    if (File.Exists(strPnd)) strPrn = strPnd;
                    else { SepFmpList.RemoveAt(i--); continue; }
                }

                StreamReader reader = new StreamReader(strPrn, Encoding.Default);
                INIFileAccessor file = new INIFileAccessor(reader);
                string strUserFilePath = file.GetValue("Job", "UserFilePath");
                arrUserfile.Add(strUserFilePath);
                // The job name comes from the first remaining plate.
                if (i == 0) JobName = Path.GetFileName(strUserFilePath);
                strUserFilePath = file.GetValue("Job", "PageNo");
                arrPageNo.Add(strUserFilePath);
                strUserFilePath = file.GetValue("Job ParamTemplate", "Name");
                arrWorkSetting.Add(strUserFilePath);
                strUserFilePath = file.GetValue("Job", "Separation");
                arrSpecial.Add(strUserFilePath);
                reader.Close();
            }
            // No plate had a settings file, so there is nothing to name.
            if (arrPageNo.Count == 0) return false;
            string strSeps = "(";
            for (i = 0; i < SepFmpList.Count; i++)
            {
                //check file name first
                if (i >= arrSpecial.Count) continue;
                // The first plate is always accepted. Each later plate must have the same source
                // path and template as the one before it, compared case-sensitively, and a page
                // number exactly one higher, so the list must already be in page order. From the
                // second plate on, both its page and the previous page must parse as integers or
                // int.Parse throws.
                if (i == 0 || ((arrUserfile[i].ToString().CompareTo(arrUserfile[i-1].ToString()) == 0)
                    && (arrWorkSetting[i].ToString().CompareTo(arrWorkSetting[i-1].ToString()) == 0)
                    && (int.Parse(arrPageNo[i].ToString()) == (int.Parse(arrPageNo[i-1].ToString()) + 1))))
                {
                    // A repeated process color ends the run, but spot plates are not checked for
                    // repeats. Unlike GetJob, plates are added in list order with no empty
                    // placeholders.
                    if (arrSpecial[i].ToString().CompareTo("Cyan") == 0)
                    {
                        if (fmpOriders[0] == 1) break;
                        fmpOriders[0] = 1;
                        PlatesNames.Add(SepFmpList[i]);
                        strSeps += delimiterChars[0];
                    }
                    else if (arrSpecial[i].ToString().CompareTo("Magenta") == 0)
                    {
                        if (fmpOriders[1] == 1) break;
                        fmpOriders[1] = 1;
                        PlatesNames.Add(SepFmpList[i]);
                        strSeps += delimiterChars[1];
                    }
                    else if (arrSpecial[i].ToString().CompareTo("Yellow") == 0)
                    {
                        if (fmpOriders[2] == 1) break;
                        fmpOriders[2] = 1;
                        PlatesNames.Add(SepFmpList[i]);
                        strSeps += delimiterChars[2];
                    }
                    else if (arrSpecial[i].ToString().CompareTo("Black") == 0)
                    {
                        if (fmpOriders[3] == 1) break;
                        fmpOriders[3] = 1;
                        PlatesNames.Add(SepFmpList[i]);
                        strSeps += delimiterChars[3];
                    }
                    else
                    {
                        PlatesNames.Add(SepFmpList[i]);
                        SpotNames.Add(arrSpecial[i].ToString());
                        strSeps += "S";
                    }
                }
                else
                {
                    break;
                }
            }
            strSeps += ")";
            JobName += "_P";
            JobName += arrPageNo[0].ToString();
            JobName += "_P";
            // i is the index where the run stopped, or the list length. It is at least 1 because
            // the first plate is always accepted, so this picks the page of the last accepted
            // plate; for example, pages 1, 2 and 3 all accepted give Brochure.pdf_P1_P3(CMY).
            JobName += arrPageNo[Math.Min(i, arrPageNo.Count) - 1].ToString();
            JobName += strSeps;
            return true;
        }
        /// <summary>
        /// These properties return the internal lists themselves, which the next GetJob or
        /// GetSepJob call clears.
        /// </summary>
        public ArrayList AllPlates { get { return PlatesNames; } }
        public ArrayList Spots { get { return SpotNames; } }
        public string Name { get { return JobName; } }
    }
}
