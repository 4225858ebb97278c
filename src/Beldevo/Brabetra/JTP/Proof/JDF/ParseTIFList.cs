/*
 * Turns a JDF job ticket into one TIFF page per job number, each holding one plate per colour
 * separation file, and then drops plates according to the ticket's colour settings. Parse stores
 * the ticket in Doc, and every helper reads it back through DocElement, so no helper can run
 * before Parse. GetMaxJobNo raises the JobNo field to the largest JobNo in the in_Page run list.
 * InitTiffPage then fills one TiffPage per number through GetTiffPageInfo. ModifyTiffpage picks an
 * OutputType from ColorantControl and Proof2_ColorSetting, and ProcessTiffPages applies it to
 * every page through ArrangeTiffpage. JobNo is only ever raised and is never reset, so a second
 * Parse on the same instance starts from the earlier maximum.
 */
namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Linq;
    using Beldevo.Workflow.Document;

    /// <summary>
    /// 解析生成一组tif信息
    /// </summary>
    public class ParseTIFList
    {
        public XmlDocument Doc;

        /// <summary>
        /// Largest JobNo seen so far; it starts at 0, so Parse always builds at least one page.
        /// </summary>
        private int JobNo;

        /// <summary>
        /// Throws NullReferenceException if read before Parse has assigned Doc.
        /// </summary>
        public XmlElement DocElement
        {
            get
            {
                return this.Doc.DocumentElement;
            }
        }

        /// <summary>
        /// 生成 TiffPage
        /// </summary>
        public IEnumerable<ITiffPage> Parse(OperItem oper)
        {
            this.Doc = oper.Jdf;
            // Takes the first RunList with ID in_Page anywhere in the ticket; without one,
            // fileSpecList is null and the next line throws.
            var fileSpecList = this.DocElement.SelectSingleNode(".//RunList[@ID='in_Page']");
            var layoutList = fileSpecList.SelectNodes(".//LayoutElement");
            foreach (XmlElement obj in layoutList)
            {
                // Each LayoutElement needs a FileSpec child whose JobNo parses as an int,
                // otherwise this throws and Parse fails.
                this.GetMaxJobNo(obj);
            }
            // JobNo values are zero-based indexes, so the array needs JobNo + 1 slots: a maximum
            // of 3 gives pages 0 to 3, and a number with no FileSpec still gets an empty page.
            TiffPage[] tiffPageList = new TiffPage[JobNo + 1];
            this.InitTiffPage(JobNo + 1, tiffPageList);
            // Filtering runs only after every page has all its plates, because the removal rules
            // look at a page's full colour list.
            this.ModifyTiffpage(tiffPageList);
            return tiffPageList;
        }
        private void GetMaxJobNo(XmlElement obj)
        {
            var fileSpec = (XmlElement)obj.SelectSingleNode("FileSpec");
            var jn = int.Parse(fileSpec.GetAttribute("JobNo"));
            if (jn > JobNo) JobNo = jn;
        }

        private void GetTiffPageInfo(XmlElement obj, TiffPage page)
        {
            string fileName = obj.GetAttribute("FileName");
            // JobType is compared to hqfile case-insensitively; the flag only changes how
            // SourceFile is derived.
            bool HQFile = obj.GetAttribute("JobType").ToLower().CompareTo("hqfile") == 0 ? true : false;
            string separationName = obj.GetAttribute("SeparationName");

            // A FileSpec with no FileName adds no plate and leaves SourceFile as it was.
            if (fileName.Length == 0) return;
            // Every named FileSpec overwrites SourceFile, so the page keeps the name derived from
            // the last one.
            page.SourceFile = ParseTiffName(fileName, HQFile);
            page.AddPlate(PlateFile.New(separationName, fileName));
        }

        private void InitTiffPage(int count, TiffPage[] pages)
        {
            for (int i = 0; i < count; i++)
            {
                // The XPath matches FileSpec at any depth under the in_Page run list, not only
                // those inside LayoutElement, that carry this job number.
                var fileSpec = this.DocElement.SelectNodes(".//RunList[@ID='in_Page']//FileSpec[@JobNo='" + i + "']");
                pages[i] = new TiffPage();
                for (int j = 0; j < fileSpec.Count; j++)
                {
                    GetTiffPageInfo((XmlElement)fileSpec[j], pages[i]);
                }
            }
        }

        /// <summary>
        /// Strips the directory up to the last backslash, then cuts from the last underscore:
        /// "D:\out\page1_Cyan.tif" becomes "page1_Cyan.tif" and then "page1". A name with no
        /// underscore makes Remove throw ArgumentOutOfRangeException.
        /// </summary>
        private string ParseTiffName(string strFileName)
        {
            string temp = strFileName.Substring(strFileName.LastIndexOf('\\') + 1);
            return temp.Remove(temp.LastIndexOf('_'));
        }
        /// <summary>
        /// HQ files keep the whole file name, extension included, with no underscore cut.
        /// </summary>
        private string ParseTiffName(string strFileName, bool bHQFile)
        {
            if (bHQFile)
            {
                return strFileName.Substring(strFileName.LastIndexOf('\\') + 1);
            }
            return ParseTiffName(strFileName);
        }

        /// <summary>
        /// The values are passed on as int and cast back in ArrangeTiffpage, so the order of
        /// members matters only through that cast.
        /// </summary>
        public enum OutputType
        {
            BASEPANE,                // 纯基色
            PARTBASEPANE,            // 部分基色
            PARTBASEANDSPOT,         // 部分基色，带色标
            PARTBASESPOTWITHOUTCHECKLINE  // 部分基色，且没色标
        }
        private void ModifyTiffpage(TiffPage[] pages)
        {
            //校正的输出类型
            XmlElement prinSetting = (XmlElement)this.DocElement.SelectSingleNode(".//ColorantControl");
            // Drops the first six characters of ProcessColorModel and compares the rest to CMYK; a
            // value shorter than six characters makes Remove throw.
            string temp = prinSetting.GetAttribute("ProcessColorModel").Remove(0, 6);

            //是否具有专色
            string temp2 = prinSetting.GetAttribute("FZ_SpotColor").Trim();
            // Convert.ToBoolean accepts True or False in any case and throws FormatException on
            // anything else, an empty attribute included.
            bool bSpotColor = Convert.ToBoolean(temp2);
            //是否输出校正线
            bool bOutCheckLine = GetAcceptCheckLine();

            //校正类型判断与相应输出

            if (temp.ToUpper().CompareTo("CMYK") == 0)
            {
                // With a CMYK model: spot colour plus check line gives PARTBASEANDSPOT, spot
                // colour without check line gives PARTBASESPOTWITHOUTCHECKLINE, and no spot colour
                // gives PARTBASEPANE.
                if (bSpotColor)
                {
                    if (bOutCheckLine)
                    {
                        ProcessTiffPages(pages, (int)OutputType.PARTBASEANDSPOT);
                    }
                    else
                    {
                        ProcessTiffPages(pages, (int)OutputType.PARTBASESPOTWITHOUTCHECKLINE);
                    }
                }
                else
                {
                    ProcessTiffPages(pages, (int)OutputType.PARTBASEPANE);
                }
            }
            else
            {
                // For any other model, pages are reduced to pure CMYK only when there is no spot
                // colour; with a spot colour no plate is removed.
                if (!bSpotColor)
                {
                    ProcessTiffPages(pages, (int)OutputType.BASEPANE);
                }
            }
        }
        private void ArrangeTiffpage(TiffPage page, int type)
        {
            // The ColorantOrder list is read only for the partial modes; BASEPANE never touches
            // partCMYK.
            string[] partCMYK = null;
            if (type != (int)OutputType.BASEPANE)
                partCMYK = GetPartCMYKStr();

            var colors = page.Colors;
            for (int i = 0; i < colors.Length; ++i)
            {
                switch ((OutputType)type)
                {
                    // Keeps only the four process colours and removes every other plate.
                    case OutputType.BASEPANE: //全CMYK
                        {
                            if (!IsCMYK(colors[i]))
                            {
                                page.RemovePlate(colors[i]);
                            }
                            break;
                        }
                    // Keeps only the colours listed in ColorantOrder, whether they are process or
                    // spot colours.
                    case OutputType.PARTBASEPANE: //部分CMYK
                        {
                            if (!IsPartCMYK(colors[i], partCMYK))
                            {
                                page.RemovePlate(colors[i]);
                            }
                            break;
                        }
                    case OutputType.PARTBASEANDSPOT: //部分CMYK，专色
                        {
                            // Removes a process colour only when it is missing from ColorantOrder;
                            // spot colours always stay.
                            if (!IsPartCMYK(colors[i], partCMYK) && IsCMYK(colors[i]))
                            {
                                page.RemovePlate(colors[i]);
                            }
                            break;
                        }
                    case OutputType.PARTBASESPOTWITHOUTCHECKLINE: //部分CMYK，不带专色
                        {
                            // Removes a plate that is neither listed in ColorantOrder nor accepted
                            // by IsSpotWithoutCheckLine, so the one name that
                            // IsSpotWithoutCheckLine rejects survives only if ColorantOrder lists
                            // it.
                            if (!IsPartCMYK(colors[i], partCMYK) && !IsSpotWithoutCheckLine(colors[i]))
                            {
                                page.RemovePlate(colors[i]);

                            }
                            break;
                        }
                }
            }
        }

        private void ProcessTiffPages(TiffPage[] pages, int type)
        {
            for (int i = 0; i < pages.Length; ++i)
            {
                ArrangeTiffpage(pages[i], type);
            }
        }
        /// <summary>
        /// Case-insensitive test for the four process colour names.
        /// </summary>
        private bool IsCMYK(string strColor)
        {
            bool flag = false;
            switch (strColor.ToLower())
            {
                case "cyan":
                case "magenta":
                case "yellow":
                case "black":
                    {
                        flag = true;
                        break;
                    }
            }
            return flag;
        }
        /// <summary>
        /// True for every non-process colour except the single name in the switch, which is
        /// compared case-insensitively.
        /// </summary>
        private bool IsSpotWithoutCheckLine(string strColor)
        {
            bool flag = false;
            if (!IsCMYK(strColor.ToLower()))
            {
                flag = true;
                switch (strColor.ToLower())
                {
                    case "proof200402041614":
                        {
                            flag = false;
                            break;
                        }
                }
            }
            return flag;
        }

        /// <summary>
        /// Only strColor is lowercased here, so a match relies on GetPartCMYKStr having already
        /// lowercased the list.
        /// </summary>
        private bool IsPartCMYK(string strColor, string[] strPartCMYK)
        {
            bool flag = false;
            for (int i = 0; i < strPartCMYK.Length; ++i)
            {
                if (strColor.ToLower().CompareTo(strPartCMYK[i]) == 0)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        private string[] GetPartCMYKStr()
        {
            var order = (XmlElement)this.DocElement.SelectSingleNode(".//ColorantControl/ColorantOrder");
            // Lowercased SeparationName of each SeparationSpec under ColorantOrder; a missing
            // ColorantOrder throws here.
            return (from XmlElement e in order.SelectNodes("SeparationSpec")
                    select e.GetAttribute("SeparationName").ToLower()).ToArray();
        }
        /// <summary>
        /// Reads the same attribute as GetAcceptCheckLine; lowercasing first does not change the
        /// result, because Convert.ToBoolean ignores case.
        /// </summary>
        private bool bCheckLine()
        {
            XmlElement proofSetting = (XmlElement)this.DocElement.SelectSingleNode(".//Proof2_ColorSetting");
            return Convert.ToBoolean(proofSetting.GetAttribute("FZ_CheckLine").ToLower());
        }
        private bool GetAcceptCheckLine()
        {
            var ele = (XmlElement)this.DocElement.SelectSingleNode(".//Proof2_ColorSetting");
            return Convert.ToBoolean(ele.GetAttribute("FZ_CheckLine"));
        }

        #region Color Replace
        /// <summary>
        /// Reads four substitute names. If they are exactly cyan, magenta, yellow and black in that
        /// order, nothing changes. Otherwise every page must pass IsInTiffPage before any page is
        /// rewritten, so a single failing page cancels the replacement for all of them.
        /// </summary>
        private void ColorReplace(TiffPage[] pages)
        {
            string[] strReplaceColor = GetReplaceColor();
            if (strReplaceColor[0].ToLower().CompareTo("cyan") == 0
                && strReplaceColor[1].ToLower().CompareTo("magenta") == 0
                && strReplaceColor[2].ToLower().CompareTo("yellow") == 0
                && strReplaceColor[3].ToLower().CompareTo("black") == 0)
            {
                return;   //用户没有指定替换颜色
            }
            foreach (var page in pages)
            {
                if (!IsInTiffPage(strReplaceColor, page))
                {
                    return; //用户指定的颜色不存在
                }
            }
            foreach (var page in pages)
            {
                ProcessReplace(strReplaceColor, page);
            }
        }
        private string[] GetReplaceColor()
        {
            XmlElement proofSetting = (XmlElement)this.DocElement.SelectSingleNode(".//Proof2_ColorSetting");
            var C = proofSetting.GetAttribute("FZ_SubsColorC");
            var M = proofSetting.GetAttribute("FZ_SubsColorM");
            var Y = proofSetting.GetAttribute("FZ_SubsColorY");
            var K = proofSetting.GetAttribute("FZ_SubsColorK");
            return new string[] { C, M, Y, K };
        }
        /// <summary>
        /// Counts each case-insensitive pair of a substitute and a page colour; the page passes
        /// only when the total is exactly 4, as with four distinct substitutes that each appear
        /// once.
        /// </summary>
        private bool IsInTiffPage(string[] strReplaceColor, TiffPage page)
        {
            int flag = 0;
            for (int i = 0; i < strReplaceColor.Length; ++i)
            {
                for (int j = 0; j < page.Colors.Length; ++j)
                {
                    if (strReplaceColor[i].ToLower().CompareTo(page.Colors[j].ToLower()) == 0)
                    {
                        flag++;
                    }
                }
            }
            if (flag != 4)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// All four file paths are looked up before any plate is touched, so the lookups see the
        /// original plates. Each process plate is then re-added under its own name with the
        /// substitute's file; for example, if FZ_SubsColorC is Magenta, the Cyan plate gets the
        /// Magenta file.
        /// </summary>
        private void ProcessReplace(string[] strReplaceColor, TiffPage page)
        {
            var strPath = new string[4];
            for (int i = 0; i < strReplaceColor.Length; ++i)
            {
                strPath[i] = FetchPath(strReplaceColor[i], page);
            }

            foreach (var t in page.Colors)
            {
                switch (t.ToLower())
                {
                    case "cyan":
                        {
                            page.RemovePlate(t);
                            page.AddPlate(PlateFile.New(t, strPath[0]));
                            break;
                        }
                    case "magenta":
                        {
                            page.RemovePlate(t);
                            page.AddPlate(PlateFile.New(t, strPath[1]));
                            break;
                        }
                    case "yellow":
                        {
                            page.RemovePlate(t);
                            page.AddPlate(PlateFile.New(t, strPath[2]));
                            break;
                        }
                    case "black":
                        {
                            page.RemovePlate(t);
                            page.AddPlate(PlateFile.New(t, strPath[3]));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Unlike IsInTiffPage, this comparison is case-sensitive; with no exact match it returns
        /// an empty string, and the plate is re-added with that path.
        /// </summary>
        private string FetchPath(string strColorName, TiffPage page)
        {
            for (int i = 0; i < page.Colors.Length; ++i)
            {
                if (page.Colors[i].CompareTo(strColorName) == 0)
                {
                    return page[strColorName].PathName;
                }
            }
            return "";
        }
        #endregion
    }
}
