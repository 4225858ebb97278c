/*
 * Splits the open source PDF into output files and reports each one: either one file per selected
 * page, or all selected pages merged into a single imposed file. Along the way it applies bleed,
 * rotation and page-box choice, optional automatic clipping, version embedding and an optional
 * RGB-to-CMYK pass, with progress and results reported through the shared NormPDF object.
 * ProcDispartPages reads the ticket and picks DispartPages, ClipDispartPages or MultiPagesProcess.
 * All of them reach the page-info and merge objects through m_PDFProc, so PageInfo must already
 * have the source open when ProcDispartPages starts. Each path closes PageInfo itself once it is
 * done.
 */
using Beldevo.PDF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.Norm;
using Beldevo.Utils;
using System.Diagnostics;
using Beldevo.PDFColor;
using System.Threading;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// Keeps the job ticket, the reporting object and the PDFProc whose page-info and merge objects
    /// every method works on.
    /// </summary>
    class DispartPagesProc
    {
        private INIFileAccessor m_INI;
        private NormPDF m_NormPDF;
        private PDFProc m_PDFProc;
        /// <summary>
        /// Reloaded from ticket key EMK by ParseEmbedKernelParam each time EmbedKernelInfo runs, so
        /// a value set here is not kept between files.
        /// </summary>
        private bool embedKernelVersion = false;
        private bool checkKernelVersion = false;


        /// <summary>
        /// 构造函数  
        /// </summary>
        /// <param name="proc">PDF处理对象。</param>
        /// <param name="ini">任务单参数。</param>
        public DispartPagesProc(PDFProc proc, INIFileAccessor ini)
        {
            // Shares the NormPDF instance held by proc, so the page and job reports go to the same
            // reporter as the rest of the job.
            m_NormPDF = proc.m_NormPDF;
            m_PDFProc = proc;
            m_INI = ini;
        }

        /// <summary>
        /// 数页处理。
        /// </summary>
        /// <param name="strSrcPath">源文件。</param>
        /// <returns></returns>		
        public int ProcDispartPages(string strSrcPath, string strLackFontList)
        {
            // Returns 0 when the chosen path returns 0, after a success message and an OK job end.
            // When the path returns -1 it ends the job with an error and adds no message. Any
            // other value gets a failure message and an error job end, and the method then returns
            // -1.
            string strMessage;
            int nRet = 0;

            // 获取自任务单的参数。
            int nFlat = int.Parse(m_INI["7", "FP"]);

            // FP is parsed before this try, so a malformed FP value escapes the method; every
            // failure below is caught, reported and turned into -1.
            try
            {
                // 源文件路径
                string strYuanPDF = strSrcPath;
                // Output file names are built by cutting this path at its last '.', so it must
                // contain a dot; without one Substring throws and the catch below reports it.
                string desDir = m_INI["0", "OFN"];

                // PageInfo must already have the source open here; the page count bounds the
                // selector and every page loop.
                int nNumPages = PageInfo.GetTotalPages();
                // PR is the page-range text; the selector answers which 1-based page numbers are
                // chosen.
                Selector selector = new Selector(m_INI["0", "PR"], nNumPages);

                // 以下参数的用法可以参考“参数说明”文档。余同。
                int nRotate = int.Parse(m_INI["7", "RT"]);
                // Index of the page box to use; replaced by -1 below when KB is 1.
                int idxBBox = int.Parse(m_INI["4", "B"]);
                int bBleedHorzSymmetric = int.Parse(m_INI["7", "BHS"]);
                // BS holds four space-separated bleed values, parsed with the invariant culture;
                // for example "3 3 3 3" gives 3 on every side.
                float[] fBleed = new float[4];
                string[] strBleed = m_INI["7", "BS"].Split(' ');
                for (int i = 0; i < 4; i++)
                {
                    // An entry that fails to parse is left as 0; fewer than four tokens throws
                    // IndexOutOfRangeException, which the catch reports.
                    float.TryParse(strBleed[i], NumberStyles.Any, CultureInfo.InvariantCulture, out fBleed[i]);
                }

                // True whenever DSF is anything other than "Replace" (case-insensitive); in that
                // case existing outputs are kept and new ones get a _V01, _V02 suffix.
                bool bReplace = string.Compare(m_INI["7", "DSF"], "Replace", true) != 0;
                //参数 0为X ，也应视为mediabox
                if (int.Parse(m_INI["7", "KB"]) == 1)
                {
                    // -1 is passed on as the box type; in SetPageInfo it means only the crop box
                    // is widened and rotated.
                    idxBBox = -1;
                }
                #region 处理部分页或者全部页面
                // FP 1 asks for one file per page; any other value tries the merged, imposed
                // output.
                if (nFlat == 1) //整版数页
                {
                    nRet = DispartPages(desDir, selector, fBleed, bBleedHorzSymmetric, nRotate,
                        idxBBox, bReplace);
                }
                else //拼版数页
                {
                    int ret = 0;
                    // A nonzero result from IsSepPDF means the imposed route cannot be used, so
                    // the job falls back to the per-page split.
                    PageInfo.IsSepPDF(1, ref ret);

                    //原页页码多与整版的pdf页码，不能拆版
                    if (ret != 0)
                    {
                        m_NormPDF.ReportRunningInfo(Resource.No_PrePDF, 1);

                        nRet = DispartPages(desDir, selector, fBleed, bBleedHorzSymmetric, nRotate,
                            idxBBox, bReplace);
                    }
                    else
                    {
                        nRet = MultiPagesProcess(strYuanPDF, desDir, selector, fBleed, bBleedHorzSymmetric, nRotate,
                            idxBBox, bReplace);
                    }
                }
                #endregion


            }
            catch (System.Exception e)
            {
                // Both PageInfo and PdfMerge are closed here because the exception may come from
                // either stage, and neither should stay open.
                strMessage = e.Message;
                m_NormPDF.ReportRunningInfo(strMessage, (int)ReturnState.kReturnError);
                m_NormPDF.ReportJobEnd((int)ReturnState.kReturnError, strLackFontList);

                PageInfo.Close();
                PdfMerge.Close();
                return -1;
            }

            if (nRet == 0)
            {
                strMessage = string.Format("{0} {1}", m_INI["0", "IFN"], Resource.Dispart_Suc);
                // Level 3 is passed for the success message, where the other reports in this
                // method use the ReturnState values.
                m_NormPDF.ReportRunningInfo(strMessage, 3);
                m_NormPDF.ReportJobEnd((int)ReturnState.kReturnOK, strLackFontList);
                return 0;
            }
            else if (nRet == -1)
            {
                m_NormPDF.ReportJobEnd((int)ReturnState.kReturnError, strLackFontList);
                return -1;
            }
            else
            {
                strMessage = string.Format("{0} {1}", m_INI["0", "IFN"], Resource.Dispart_Fail);
                m_NormPDF.ReportRunningInfo(strMessage, (int)ReturnState.kReturnError);
                m_NormPDF.ReportJobEnd((int)ReturnState.kReturnError, strLackFontList);
                return -1;
            }
        }

        /// <summary>
        /// 功能执行
        /// </summary>		
        /// <param name="strOut">输出文件路径</param>
        /// <param name="selector">选页字符串。</param>
        /// <param name="fBleed">出血</param>
        /// <param name="bBleedHorzSymmetric">左右页偏移出血？</param>
        /// <param name="nRotate">旋转角度。</param>
        /// <param name="nBBoxType">分离盒子类型。</param>
        protected int DispartPages(string strOut, Selector selector, float[] fBleed,
            int bBleedHorzSymmetric, int nRotate, int nBBoxType, bool bReplace)
        {
            // ES 1 switches to the clipping variant, which splits pages into temporary files
            // first.
            if (int.Parse(m_INI["2", "ES"]) == 1)
                return ClipDispartPages(strOut, selector, fBleed, bBleedHorzSymmetric, nRotate, nBBoxType, bReplace);

            int nTotalPages = PageInfo.GetTotalPages();
            int nActivePages = 0;
            int nDonePages = 0;
            int nPageNo = 1;
            int nDispartedPages = 0;
            string DesPath = string.Empty;
            bool bSelAll = selector.SelectedAll;

            if (bSelAll)
            {
                // nActivePages is only the progress denominator; the loop still walks every source
                // page and asks the selector.
                nActivePages = nTotalPages;
            }
            else
            {
                nActivePages = selector.Count;
            }
            for (int i = 0; i < nTotalPages; i++)
            {
                if (bSelAll || selector.SelectAPage(i + 1))
                {
                    PageInfo.SetBleedAndRotate(i + 1, fBleed, bBleedHorzSymmetric, nRotate, nBBoxType);

                    if (bSelAll)
                    {
                        // With all pages selected, names are numbered in sequence; with a
                        // selection they keep the source page number, so pages 3 and 7 give _p0003
                        // and _p0007.
                        DesPath = string.Format("_p{0:D4}.pdf", nPageNo);
                    }
                    else
                    {
                        DesPath = string.Format("_p{0:D4}.pdf", i + 1);
                    }
                    // Replaces the extension with the suffix, for example job.pdf becomes
                    // job_p0001.pdf.
                    DesPath = strOut.Substring(0, strOut.LastIndexOf('.')) + DesPath;
                    if (bReplace)
                    {
                        int nV = 0;
                        // strVPath is fixed before the loop, so suffixes do not stack:
                        // job_p0001.pdf, then job_p0001_V01.pdf, then job_p0001_V02.pdf.
                        string strVPath = DesPath.Substring(0, DesPath.LastIndexOf('.'));
                        while (File.Exists(DesPath))
                        {
                            nV++;
                            DesPath = string.Format("{0}_V{1:D2}.pdf", strVPath, nV);
                        }
                    }
                    // Writes the single page to DesPath and sets nDispartedPages; newinfo
                    // describes the written page for FinishAPage.
                    IPageInfoObj newinfo = PageInfo.DispartPages(DesPath, i + 1, ref nDispartedPages);
                    nDonePages++;

                    // A negative result from version embedding stops the whole split with -1.
                    int reversion = EmbedKernelInfo(DesPath);
                    if (reversion < 0)
                    {
                        return -1;
                    }

                    // Conversion runs after embedding and copies the converted file over DesPath,
                    // so the reported file is the converted one.
                    if (int.Parse(m_INI["8", "R2C"]) == 1)
                    {
                        int re = Rgb2CMYK(DesPath);
                        if (re != 0)
                            return -1;
                    }

                    // A page is reported only when the split produced pages; in select-all mode
                    // nPageNo advances only then, so file numbering and reported numbers stay in
                    // step.
                    if (nDispartedPages != 0)
                    {
                        if (bSelAll)
                        {
                            m_NormPDF.FinishAPage(m_INI["0", "IFN"],
                            DesPath, 1, nPageNo, PageFileType.kFlat, newinfo);
                            nPageNo++;
                        }
                        else
                        {
                            m_NormPDF.FinishAPage(m_INI["0", "IFN"],
                DesPath, 1, i + 1, PageFileType.kFlat, newinfo);
                        }
                    }

                    // 报告进度。
                    int nPercent = 100 * nDonePages / nActivePages;
                    // Integer percentage; for example 3 done out of 8 reports 37.
                    m_NormPDF.ReportProgress(nPercent);
                }
            }
            // Closed once, after every selected page has been split.
            PageInfo.Close();

            return 0;
        }

        /// <summary>
        /// Works in two passes. It first splits each selected page into a temporary file, then has
        /// AutoClipPDFToSingle clip those files into final files named by the callback. Each final
        /// file is then converted, embedded and reported in the order returned.
        /// </summary>
        protected int ClipDispartPages(string strOut, Selector selector, float[] fBleed, int bBleedHorzSymmetric, int nRotate, int nBBoxType, bool bReplace)
        {
            int nTotalPages = PageInfo.GetTotalPages();
            int nDonePages = 0;
            int pageno = 1;
            int nDispartedPages = 0;
            string DesPath = string.Empty;
            bool bSelAll = selector.SelectedAll;
            if (!bSelAll)
            {
                int count = selector.Count;
            }
            // BM is cast straight to ClipType; MB is the clip margin, left at 0 if it fails to
            // parse.
            ClipType clipmode = (ClipType)int.Parse(m_INI["2", "BM"]);
            float margin;
            float.TryParse(m_INI["2", "MB"], NumberStyles.Any, CultureInfo.InvariantCulture, out margin);

            // Temporary single-page files, in source page order, handed to the clipping helper.
            List<string> filelist = new List<string>();

            for (int i = 0; i < nTotalPages; i++)
            {
                // 如果按选页来处理PDF，跳过未选择的页。
                if (bSelAll || selector.SelectAPage(i + 1))
                {
                    PageInfo.SetBleedAndRotate(i + 1, fBleed, bBleedHorzSymmetric, nRotate, nBBoxType);//根据流程进行盒子的复制

                    // 按pageinfo 确定生成页面对应的文件名，整版拆版使用p%04d 作为文件名后缀。
                    if (bSelAll)
                    {
                        // Post-increment: the first file is _p0001 and the counter moves on for
                        // every selected page.
                        DesPath = string.Format("_p{0:D4}.pdf", pageno++);
                    }
                    else
                    {
                        DesPath = string.Format("_p{0:D4}.pdf", i + 1);
                    }
                    DesPath = strOut.Substring(0, strOut.LastIndexOf('.')) + DesPath;
                    // The temporary name is derived from the final name, so the final name stays
                    // free for the clipped result.
                    DesPath = ClipPdfHelper.GenarateTempFileName(DesPath);
                    // nDispartedPages keeps its value from the last call, and the second loop uses
                    // it to decide whether to report.
                    PageInfo.DispartPages(DesPath, i + 1, ref nDispartedPages);//执行拆页
                    filelist.Add(DesPath);
                }
            }
            PageInfo.Close();

            // The counters are reset because the second pass numbers the clipped results, not the
            // temporary files.
            nDonePages = 0;
            pageno = 1;

            List<PageOrder> order =
            ClipPdfHelper.AutoClipPDFToSingle(PageInfo, PdfMerge, filelist, clipmode, margin,
                pageNo =>
                {
                    // Builds the final name for a result page number with the same suffix and _Vnn
                    // rule as DispartPages; the assignment also updates the captured DesPath.
                    DesPath = string.Format("_p{0:D4}.pdf", pageNo);
                    DesPath = strOut.Substring(0, strOut.LastIndexOf('.')) + DesPath;
                    if (bReplace)
                    {
                        int nV = 0;
                        string strVPath = DesPath.Substring(0, DesPath.LastIndexOf('.'));
                        while (File.Exists(DesPath))
                        {
                            nV++;
                            DesPath = string.Format("{0}_V{1:D2}.pdf", strVPath, nV);
                        }
                    }
                    return DesPath;
                },
                (destFile, destPageNo) =>
                {
                }
                );


            // Here conversion runs before embedding, the reverse of the order used in
            // DispartPages.
            for (int i = 0; i < order.Count; i++)
            {
                DesPath = order[i].DestFile;
                if (int.Parse(m_INI["8", "R2C"]) == 1)
                {
                    int re = Rgb2CMYK(DesPath);
                    if (re != 0)
                        return -1;
                }
                // Each result file is opened only to read its first page's info, and is closed at
                // the end of the iteration.
                PageInfo.Open(DesPath);
                IPageInfoObj newinfo = PageInfo.GetPageInfo(1);
                nDonePages++;

                int reversion = EmbedKernelInfo(DesPath);
                if (reversion < 0)
                {
                    return -1;
                }

                if (nDispartedPages != 0)
                {
                    if (bSelAll)
                    {
                        m_NormPDF.FinishAPage(m_INI["0", "IFN"],
                        DesPath, 1, pageno, PageFileType.kFlat, newinfo);
                        pageno++;
                    }
                    else
                    {
                        // i + 1 here is the position in the clip result list, not a source page
                        // number.
                        m_NormPDF.FinishAPage(m_INI["0", "IFN"],
            DesPath, 1, i + 1, PageFileType.kFlat, newinfo);
                    }
                }

                // 报告进度。
                int nPercent = 100 * nDonePages / order.Count;
                m_NormPDF.ReportProgress(nPercent);

                PageInfo.Close();
            }
            return 0;
        }


        /// <summary>
        /// 功能执行
        /// </summary>		
        /// <param name="srcPath">原文件路径</param>
        /// <param name="strDesPath">输出文件路径</param>
        /// <param name="selector">选页字符串。</param>
        /// <param name="fBleed">出血</param>
        /// <param name="bBleedHorzSymmetric">左右页偏移出血？</param>
        /// <param name="nRotate">旋转角度。</param>
        /// <param name="nBBoxType">分离盒子类型。</param>
        protected int MultiPagesProcess(string srcPath, string strDesPath, Selector selector, float[] fBleed,
            int bBleedHorzSymmetric, int nRotate, int nBBoxType, bool bReplace)
        {
            // Appends each selected page to one merged file, adjusting its boxes and rotation on
            // the way. It can then clip the result, embeds the version and checks permissions on
            // the output. Each output page is reported as an imposition page before the optional
            // CMYK conversion.
            int retCode = 0;
            int nPageCount = 0;
            int nTotalPages = 0;
            int count = PageInfo.GetTotalPages();
            bool bSelAll = selector.SelectedAll;
            if (bSelAll)
            {
                nTotalPages = count;
            }
            else
            {
                nTotalPages = selector.Count;
            }

            string strDestPath = strDesPath;
            // Same DSF rule as bReplace: any value but "Replace" keeps an existing file and picks
            // the first free _Vnn name.
            if (string.Compare(m_INI["7", "DSF"], "Replace", true) != 0)
            {
                int nV = 0;
                string strVPath = strDestPath.Substring(0, strDestPath.LastIndexOf('.'));
                while (File.Exists(strDestPath))
                {
                    nV++;
                    strDestPath = string.Format("{0}_V{1:D2}.pdf", strVPath, nV);
                }
            }

            // Must be created before AppendPage2; it is closed after the loop and before clipping.
            PdfMerge.Create(strDestPath);

            for (int i = 0; i < count; i++)
            {
                #region 选页功能
                if (!bSelAll)
                {
                    // Stops scanning once the zero-based index passes the highest selected page;
                    // with a highest page of 5, index 5 is still checked and index 6 breaks.
                    if (selector.getSelectedPages() == null || selector.getSelectedPages().Count == 0 ||
                        i > Enumerable.Cast<int>(selector.getSelectedPages()).Max())
                        break;
                    else if (!selector.SelectAPage(i + 1))
                        continue;
                }
                #endregion
                // Order matters: append, adjust boxes and rotation, then FinishAppend commits the
                // page to the merged file.
                IMergedPage page = PdfMerge.AppendPage2(srcPath, i + 1);

                // 拷贝 fBleed
                float[] fBleedCopy = new float[4];
                // SetPageInfo rewrites the bleed array in place to match the page rotation, so
                // each page gets a fresh copy; otherwise one page's remapping would carry into the
                // next.
                Array.Copy(fBleed, fBleedCopy, 4);
                SetPageInfo(page, i + 1, fBleedCopy, bBleedHorzSymmetric, nRotate,
                    nBBoxType);

                PdfMerge.FinishAppend(ref page);
                nPageCount++;

                // 报告进度。
                int nPercent = 100 * nPageCount / nTotalPages;
                m_NormPDF.ReportProgress(nPercent);
            }
            // Both objects are closed before clipping, which receives them and the finished file
            // path.
            PdfMerge.Close();

            //合并完后做拼版剪切
            PageInfo.Close();
            if (int.Parse(m_INI["2", "ES"]) == 1)
            {
                ClipType clipmode = (ClipType)int.Parse(m_INI["2", "BM"]);
                float margin;
                float.TryParse(m_INI["2", "MB"], NumberStyles.Any, CultureInfo.InvariantCulture, out margin);

                // On clip failure this method reports and ends the job itself, then returns 1.
                if (!ClipPdfHelper.AutoClipPDFToMulti(PageInfo, PdfMerge, strDestPath, clipmode, margin))
                {
                    string message = string.Format("{0} {1}", strDestPath, Resource.Clip_Fail);
                    m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnError);
                    m_NormPDF.ReportJobEnd((int)ReturnState.kReturnError, "");
                    return 1;
                }
            }
            //处理后检测输出的pdf是否具有正确权限
            int re = EmbedKernelInfo(strDestPath);
            if (re < 0)
            {
                return -1;
            }
            // The merged file is reopened to check permissions and to read per-page info for
            // reporting.
            PageInfo.Open(strDestPath);
            try
            {
                int ret = 0;
                PageInfo.CheckPermission(ref ret);

            }
            catch
            {
                #region 没有相应权限则退出
                // Any exception from the permission check closes the file, reports and ends the
                // job, and returns 1.
                PageInfo.Close();
                string message = string.Format("{0} {1}", strDestPath, Resource.No_Permission);
                m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnError);
                m_NormPDF.ReportJobEnd((int)ReturnState.kReturnError, "");
                return 1;
                #endregion
            }
            nPageCount = 0;
            // Recounted from the output, since clipping may change the page count.
            nTotalPages = PageInfo.GetTotalPages();
            for (int i = 0; i < nTotalPages; i++)
            {
                #region 选页时提前返回
                // With a selection, reporting stops only when the selection is empty; otherwise
                // every output page is reported.
                if (!bSelAll)
                {
                    if (selector.getSelectedPages() == null || selector.getSelectedPages().Count == 0)
                        break;
                }
                #endregion
                // nPageCount + 1 equals i + 1 here, so each output page reports its own info.
                IPageInfoObj newinfo = PageInfo.GetPageInfo(nPageCount + 1);
                m_NormPDF.FinishAPage(m_INI["0", "IFN"],
                    strDestPath, nPageCount + 1, i + 1, PageFileType.kImposition, newinfo);
                nPageCount++;
            }

            PageInfo.Close();

            // Conversion runs last, after all pages were reported, and copies its result over the
            // merged file.
            if (int.Parse(m_INI["8", "R2C"]) == 1)
            {
                int r = Rgb2CMYK(strDestPath);
                if (r != 0)
                    return -1;
            }
            return retCode;
        }

        /// <summary>
        /// Both flags are read from the ticket each time; a non-integer value throws
        /// FormatException.
        /// </summary>
        private void ParseEmbedKernelParam()
        {
            embedKernelVersion = int.Parse(m_INI["2", "EMK"]) == 1 ? true : false;
            checkKernelVersion = int.Parse(m_INI["2", "CHK"]) == 1 ? true : false;
        }

        /// <summary>
        /// Turns an embedding result code into a message; a code other than these four reports
        /// nothing.
        /// </summary>
        private void ReportEmbedKernelMsg(string filePath, int nEmbedOK)
        {
            string message = "";
            switch (nEmbedOK)
            {
                case (int)EmbedVersionMsg.EMBED_SUCCESSED:
                    message = string.Format("{0} {1}", filePath, Resource.EmbedPdfVersion_Suc);
                    m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnOK);
                    break;
                case (int)EmbedVersionMsg.EMBED_FILENOTEXIST:
                    message = string.Format("{0} {1}. {2}", Resource.FileNotFound, filePath, Resource.EmbedPDFVersion_Fail);
                    m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnError);
                    break;
                case (int)EmbedVersionMsg.EMBED_ERROE:
                    message = string.Format("{0} {1} {2}", Resource.UnknownError, filePath, Resource.EmbedPDFVersion_Fail);
                    m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnError);
                    break;
                case (int)EmbedVersionMsg.EMBED_ALREADYUP:
                    message = string.Format("{0} {1}", filePath, Resource.EmbedPDFVersion_Fail);
                    m_NormPDF.ReportRunningInfo(message, (int)ReturnState.kReturnError);
                    break;
            }
        }

        /// <summary>
        /// A missing file returns 0 without calling the helper. Otherwise the helper's code is
        /// reported and returned, and callers abort on a negative value. m_NormPDF._version is
        /// passed by ref, so the helper can change the shared version.
        /// </summary>
        private int EmbedKernelInfo(string filepath)
        {
            if (File.Exists(filepath))
            {
                ParseEmbedKernelParam();
                int nRet = Beldevo.Brabetra.JTP.Norm.EmbedPDFVersionHelper.EmbedPDFVersion(filepath, ref m_NormPDF._version, embedKernelVersion);
                ReportEmbedKernelMsg(filepath, nRet);
                return nRet;
            }
            return 0;
        }

        /// <summary>
        /// Matches case-insensitively through ToLower; any other text, including an empty one,
        /// gives 0 like "perceptual", and null throws.
        /// </summary>
        int GetRenderIntentOrdinal(string ri)
        {
            if (ri.ToLower().Equals("perceptual"))
            {
                return 0;
            }
            else if (ri.ToLower().Equals("saturation"))
            {
                return 1;
            }
            else if (ri.ToLower().Equals("relative"))
            {
                return 2;
            }
            else if (ri.ToLower().Equals("absolute"))
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Converts one PDF through the colour engine into a sibling _R2C.pdf and copies the result
        /// back over the input. It returns the engine's code, where 0 means success. A failed copy
        /// is only reported as a warning, and 0 is still returned.
        /// </summary>
        int Rgb2CMYK(string pdlPath)
        {
            PDFColorItem item = new PDFColorItem();
            String useBlackPointCompensation = "false";
            int nRenderIntent = 0;
            item.file = pdlPath;
            item.flags = 0;
            item.sportTable = "";
            item.streamIn = null;
            // For example job_p0001.pdf gives job_p0001_R2C.pdf in the same directory.
            item.outfile = Path.GetDirectoryName(pdlPath) + "\\" + Path.GetFileNameWithoutExtension(item.file) + "_R2C.pdf";
            string strMachine = System.Environment.MachineName;
            string srcfile = "Brabetra\\Resources\\profile\\icc\\RGBSource\\sRGB.icc";
            // The relative profile path gets its backslashes doubled and is prefixed with the
            // machine name before being formatted into the ticket.
            string rgbpath = "\\\\\\\\" + strMachine + "\\\\" + (srcfile.Replace("\\", "\\\\"));
            string destfile = "Brabetra\\Resources\\profile\\icc\\CMYKSource\\PressOriginal.icm";
            string cmykpath = "\\\\\\\\" + strMachine + "\\\\" + (destfile.Replace("\\", "\\\\"));

            item.abort = null;
            var oper = new OperItem(m_NormPDF._Param().Oper, m_NormPDF._Param().jtpID);
            var proccb = new FakeProcCB()
            {
                Oper = oper,
                Next = null
            };
            // No spot colour parameters are set, so SpotEvaluation on this callback returns false
            // with zeros.
            item.callBack = new PCCB() { Next = null, CallBack = proccb, SoptColorParams = null };

            // ISO 1 uses a ticket template that takes only the CMYK profile path.
            if (int.Parse(m_INI["8", "ISO"]) == 1)
            {
                item.ticket = string.Format(Resource.ISOTicket, cmykpath);
            }
            else
            {
                // The RGB profile, the black-point flag and the render intent are each filled in
                // twice, matching the template's slots.
                item.ticket = string.Format(Resource.R2CTicket,
                    rgbpath, rgbpath, useBlackPointCompensation, useBlackPointCompensation, cmykpath, nRenderIntent, nRenderIntent);
            }

            PDFColorItem processItem = item;
            uint re = m_NormPDF._PDFColorFace.Process(ref processItem);
            string msg = string.Empty;
            if (re == 0)
            {
                msg = string.Format(Resource.RGB_Suc, m_INI["0", "IFN"]);
                m_NormPDF.ReportRunningInfo(msg, (int)ReturnState.kReturnOK);
                if (File.Exists(item.outfile))
                {

                    try
                    {
                        // Waits briefly before overwriting the input with the converted file.
                        Thread.Sleep(500);
                        File.Copy(item.outfile, pdlPath, true);
                    }
                    catch (System.Exception e)
                    {
                        m_NormPDF.ReportRunningInfo(e.Message, (int)ReturnState.kReturnWarning);
                    }
                }

            }
            else
            {
                msg = string.Format(Resource.RGB_Fail, m_INI["0", "IFN"]);
                m_NormPDF.ReportRunningInfo(msg, (int)ReturnState.kReturnError);
            }
            return (int)re;
        }
        /// <summary>
        /// Grows a box given as x0, y0, x1, y1 outward by the bleed values in place. For example a
        /// box of 0 0 595 842 with bleed 3 3 3 3 becomes -3 -3 598 845.
        /// </summary>
        void AdjustBleedOfBox(int nPageNo, int bBleedHorzSymmetric,
            float[] pfBox, float[] fBleed, int nRot)
        {
            // A box with both upper coordinates at zero is replaced by 612 by 792 before the bleed
            // is added.
            if (pfBox[2] == 0 && pfBox[3] == 0)
            {
                pfBox[2] = 612; pfBox[3] = 792;
            }

            if (bBleedHorzSymmetric == 1)
            {
                if (nPageNo % 2 == 1)
                {
                    pfBox[0] -= fBleed[0]; pfBox[1] -= fBleed[1];
                    pfBox[2] += fBleed[2]; pfBox[3] += fBleed[3];
                }
                else
                {
                    // Even pages in symmetric mode swap one pair of bleed sides. With rotation 0
                    // or 180 the left and right values trade places, so bleed 5 0 2 0 subtracts 2
                    // from x0 and adds 5 to x1. Otherwise the bottom and top values trade places.
                    if (nRot % 180 == 0)
                    {
                        pfBox[0] -= fBleed[2]; pfBox[1] -= fBleed[1];
                        pfBox[2] += fBleed[0]; pfBox[3] += fBleed[3];
                    }
                    else
                    {
                        pfBox[0] -= fBleed[0]; pfBox[1] -= fBleed[3];
                        pfBox[2] += fBleed[2]; pfBox[3] += fBleed[1];
                    }
                }
            }
            else
            {
                pfBox[0] -= fBleed[0]; pfBox[1] -= fBleed[1];
                pfBox[2] += fBleed[2]; pfBox[3] += fBleed[3];
            }
        }

        /// <summary>
        /// Reorders the bleed to match the page's current rotation and works out the new rotation.
        /// It then picks which page box to widen, applies the bleed, and writes the box and
        /// rotation back to the merged page.
        /// </summary>
        void SetPageInfo(IMergedPage page, int nPageNo, float[] fBleed,
            int bBleedHorzSymmetric, int nRotate, int nBBoxType)
        {
            float a5, a6, a7, a8;
            float b5, b6, b7, b8;
            float[] matrix = { 0, 0, 0, 0 };
            bool q1, q2, q3, q4, q5;
            q1 = q2 = q3 = q4 = q5 = false;

            int nRot = 0;
            page.GetRotate(ref nRot);
            while (nRot < 0) nRot += 360;

            // Remaps the four bleed sides by quarter turns of the existing rotation; at 90 degrees
            // bleed 1 2 3 4 becomes 4 1 2 3. A rotation of 360 or more falls to the default order.
            switch (nRot / 90)
            {
                case 1:
                    b5 = fBleed[3]; b6 = fBleed[0]; b7 = fBleed[1]; b8 = fBleed[2];
                    break;
                case 2:
                    b5 = fBleed[2]; b6 = fBleed[3]; b7 = fBleed[0]; b8 = fBleed[1];
                    break;
                case 3:
                    b5 = fBleed[1]; b6 = fBleed[2]; b7 = fBleed[3]; b8 = fBleed[0];
                    break;
                default:
                    b5 = fBleed[0]; b6 = fBleed[1]; b7 = fBleed[2]; b8 = fBleed[3];
                    break;
            }

            // nRotate counts quarter turns subtracted from the page rotation; a page at 90 with
            // nRotate 1 gives 90 + 360 - 90 = 360, then 0 after the modulo.
            nRot += 360 - nRotate * 90;
            while (nRot < 0) nRot += 360;
            nRot %= 360;

            // Writes into the caller's array, which is why MultiPagesProcess passes a copy.
            fBleed[0] = b5; fBleed[1] = b6; fBleed[2] = b7; fBleed[3] = b8;

            // Box type -1 skips box selection and widens only the crop box.
            if (nBBoxType == -1)
            {
                page.GetCropBox(matrix);
                AdjustBleedOfBox(nPageNo, bBleedHorzSymmetric, matrix, fBleed, nRot);
                page.SetCropBox(matrix);
                page.SetRotate(nRot);
                return;
            }

            page.GetMediaBox(matrix);
            a5 = matrix[0]; a6 = matrix[1]; a7 = matrix[2]; a8 = matrix[3];

            //mediabox有效
            if (a7 - a5 < 30000 && a8 - a6 < 30000)
            {
                q1 = true;
            }

            // Other boxes are looked at only when the media box is unusable or a box type other
            // than 0 was asked for. They are tried in the order bleed, trim, art, crop. A usable
            // requested box is taken and ends the search. While the media box is unusable, each
            // usable box overwrites the candidate, and an unusable requested box also ends the
            // search.
            if (!q1 || nBBoxType != 0)
            {
                bool bBoxDecided = false;

                page.GetBleedBox(matrix);
                b5 = matrix[0]; b6 = matrix[1]; b7 = matrix[2]; b8 = matrix[3];

                if (b7 - b5 < 30000 && b8 - b6 < 30000)
                {
                    //强行指定bleedbox
                    if (nBBoxType == (int)BBoxType.kBleedBox)
                    {
                        a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                        q2 = true;
                        bBoxDecided = true;
                    }
                    else if (!q1)
                    {
                        a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                    }
                }
                else if (nBBoxType == (int)BBoxType.kBleedBox)
                {//强行指定bleedbox，但是取不到
                    if (!q1)
                    {
                        bBoxDecided = true;
                    }
                }

                if (!bBoxDecided)
                {
                    page.GetTrimBox(matrix);
                    b5 = matrix[0]; b6 = matrix[1]; b7 = matrix[2]; b8 = matrix[3];
                    if (b7 - b5 < 30000 && b8 - b6 < 30000)
                    {
                        //强行指定trimbox
                        if (nBBoxType == (int)BBoxType.kTrimBox)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                            q3 = true;
                            bBoxDecided = true;
                        }
                        else if (!q1)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                        }
                    }
                    else if (nBBoxType == (int)BBoxType.kTrimBox)
                    {//强行指定trimbox，但是取不到
                        if (!q1)
                        {
                            bBoxDecided = true;
                        }
                    }
                }

                if (!bBoxDecided)
                {
                    page.GetArtBox(matrix);
                    b5 = matrix[0]; b6 = matrix[1]; b7 = matrix[2]; b8 = matrix[3];
                    if (b7 - b5 < 30000 && b8 - b6 < 30000)
                    {
                        //强行指定artbox
                        if (nBBoxType == (int)BBoxType.kArtBox)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                            q4 = true;
                            bBoxDecided = true;
                        }
                        else if (!q1)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                        }
                    }
                    else if (nBBoxType == (int)BBoxType.kArtBox)
                    {//强行指定artbox，但是取不到
                        if (!q1)
                            bBoxDecided = true;
                    }
                }

                if (!bBoxDecided)
                {
                    page.GetCropBox(matrix);
                    b5 = matrix[0]; b6 = matrix[1]; b7 = matrix[2]; b8 = matrix[3];
                    if (b7 - b5 < 30000 && b8 - b6 < 30000)
                    {
                        //强行指定cropbox
                        if (nBBoxType == (int)BBoxType.kCropBox)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                            q5 = true;
                            bBoxDecided = true;
                        }
                        else if (!q1)
                        {
                            a5 = b5; a6 = b6; a7 = b7; a8 = b8;
                        }
                    }
                    else if (nBBoxType == (int)BBoxType.kCropBox)
                    {//强行指定cropbox，但是取不到
                        if (!q1)
                            bBoxDecided = true;
                    }
                }

                //mediabox cropbox bleedbox trimbox artbox都没有时不作任何操作
                if (!bBoxDecided && !q1 && !q2 && !q3 && !q4 && !q5)
                    return;
            }

            //修改边框
            matrix[0] = a5; matrix[1] = a6; matrix[2] = a7; matrix[3] = a8;
            AdjustBleedOfBox(nPageNo, bBleedHorzSymmetric, matrix, fBleed, nRot);
            // Writes the chosen box after the bleed was applied, then the new rotation.
            page.SetBox(matrix);
            page.SetRotate(nRot);
        }
        /// <summary>
        /// Read from m_PDFProc on every access, so each use sees the object m_PDFProc currently
        /// holds.
        /// </summary>
        private IDoPageInfo PageInfo { get { return m_PDFProc.m_PageInfo; } }
        private IPDFMerging PdfMerge { get { return m_PDFProc.m_PDFMerge; } }
        #region PDFColor回调

        public interface IProcCB
        {
            void Progress(float val);
        }
        /// <summary>
        /// SpotEvaluation reads ColorValue at indices 0 to 3, so each entry needs four values.
        /// </summary>
        public struct SoptColorParam
        {
            public string SpotName;
            public SpotOutType OutType;
            public string ReplaceSpotName;
            public float[] ColorValue;
        }
        public enum SpotOutType
        {
            PRINTCOLOR,
            REPLACE,
            IGNORE,
            OUTPUT,
        };
        /// <summary>
        /// Passes messages to the next callback when there is one. It answers spot colour lookups
        /// from SoptColorParams by exact name, and the first match wins.
        /// </summary>
        class PCCB : IPCCallback
        {
            #region PCCB 成员

            public IPCCallback Next
            {
                get;
                set;
            }

            public IProcCB CallBack
            {
                get;
                set;
            }
            public SoptColorParam[] SoptColorParams
            {
                get;
                set;
            }
            public void ReportMsg(uint code, string param)
            {
                if (Next != null)
                    Next.ReportMsg(code, param);
            }
            public bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4)
            {
                if (SoptColorParams == null || SoptColorParams.Length == 0)
                {
                    c1 = c2 = c3 = c4 = 0;
                    return false;
                }
                try
                {
                    // An entry whose ColorValue has fewer than four values throws
                    // IndexOutOfRangeException, which is not among the caught types.
                    var v = from o in SoptColorParams where o.SpotName == SpotName select o;
                    if (v.Count() > 0)
                    {
                        var d = v.First();
                        c1 = d.ColorValue[0];
                        c2 = d.ColorValue[1];
                        c3 = d.ColorValue[2];
                        c4 = d.ColorValue[3];
                        return true;
                    }
                    else
                    {
                        c1 = c2 = c3 = c4 = 0;
                        return false;
                    }
                }
                catch (ArgumentNullException)
                {
                    c1 = c2 = c3 = c4 = 0;
                    return false;
                }
            }
            #endregion
        }
        /// <summary>
        /// 当系统需要做颜色正规化的进度会收到信息
        /// 这里接收信息，向外层传递
        /// </summary>
        public class FakeProcCB : IProcCB
        {
            #region IProcCB 成员

            public IProcCB Next
            {
                get;
                set;
            }
            /// <summary>
            /// Set by Rgb2CMYK from the job's operator and job ID when it builds the callback
            /// chain.
            /// </summary>
            public Beldevo.Brabetra.JTP.OperItem Oper
            {
                get;
                set;
            }

            public void Progress(float val)
            {
            }
            #endregion
        }
        #endregion
    }
}
