/*
 * Splits PDF pages that carry two side-by-side pages into separate halves, either one output file
 * per half or one rewritten file, and plans where each half lands. BuildPageOrder visits every
 * source page, or every file counted as one page, left half first and then right. For each half it
 * asks GetNewPageNo for a destination number and whether to cut at all. The clip methods then
 * append source pages through IPDFMerging, narrow each crop box to one half plus a middle bleed,
 * and set the rotation back. They open IDoPageInfo first and close it and the merge output in
 * finally blocks. The copy and delete helpers report failure as false instead of throwing, and
 * Selector parses a page-selection string into page numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.PDF;
using System.IO;
namespace Beldevo.Brabetra.JTP.Norm
{
    public class ClipPdfHelper
    {
        
        
        /// <summary>
        /// Opens DesPath and builds one PDFPage per page, with the same number as source and
        /// destination (page i+1 maps to i+1), then closes the reader; pdlPath and pfType pass
        /// through unchanged.
        /// </summary>
        public static List<PDFPage> BuildPDFPage(IDoPageInfo PageInfo, string DesPath, string pdlPath, PageFileType pfType)
        {
            var pages = new List<PDFPage>();
            PageInfo.Open(DesPath);
            int nTotalPages = PageInfo.GetTotalPages();
            for (int i = 0 ; i < nTotalPages; i++)
            {
                IPageInfoObj pageInfo = PageInfo.GetPageInfo(i + 1);
                
                
                PDFPage pdfPage = new PDFPage(pdlPath, DesPath, i + 1, i + 1, pfType,pageInfo);
                pages.Add(pdfPage);
            }
            PageInfo.Close();
            return pages;
        }
        
        
        /// <summary>
        /// In this overload each file in orignFiles counts as one page, so GetNewPageNo sees the
        /// file index and the file count. A clipped file yields two entries (j 0 and 1); an
        /// unclipped one yields a single entry with j 0.
        /// </summary>
        public static List<PageOrder> BuildPageOrder(List<string> orignFiles, ClipType ctype)
        {
            var pagesOrder = new List<PageOrder>();
            bool needClip = true;

            for (int i = 0; i < orignFiles.Count; i++)
            {   
                for (int j = 0; j <= 1; j++)//左右两个裁一个
                {  
                    
                    int destPageNo=pagesOrder.Count+1;
                    // currentCount is the number of entries already planned, so numbering depends
                    // on the order in which files and halves are visited.
                    GetNewPageNo(ctype, pagesOrder.Count, j, i, orignFiles.Count, out destPageNo,out needClip);
                    pagesOrder.Add(new PageOrder(orignFiles[i], i + 1, destPageNo, needClip, j));
                    // An unclipped page keeps one entry, so pagesOrder.Count, and with it later
                    // numbering, advances by one for that page.
                    if (!needClip)
                    {
                        break;
                    }
                }
            }
            //对结果排序
            pagesOrder.Sort(new PageOrderComparer());
            return pagesOrder;
        }
        //单文件裁切
        public static List<PageOrder> BuildPageOrder(int nTotalPages, ClipType ctype, string orignFile)
        {
            // Same planning as the multi-file overload, over the pages of one file, but the result
            // is not sorted here; ClipPDFToMulti sorts it itself.
            var pagesOrder = new List<PageOrder>();
            bool needClip = true;

            for (int i = 0; i < nTotalPages; i++)
            {
                for (int j = 0; j <= 1; j++)//左右两个裁一个
                {  
                    int destPageNo = pagesOrder.Count + 1;
                    GetNewPageNo(ctype, pagesOrder.Count, j , i, nTotalPages, out destPageNo, out needClip);
                    pagesOrder.Add(new PageOrder(orignFile, i + 1, destPageNo, needClip, j));
                    if (!needClip)
                    {
                        break;
                    }
                }
            }
            return pagesOrder;
        }
        /// <summary>
        /// Defaults to sequential numbering (currentCount + 1) with clipping on; j is 0 for the
        /// left half and 1 for the right, and nPage is the zero-based source page.
        /// </summary>
        private static void GetNewPageNo(ClipType ctype,int currentCount, int j, int nPage, int nTotalPages,out int newPageNo,out bool isClip)
        {
            newPageNo = currentCount + 1;
            isClip = true;
            switch (ctype)
            {
                // Swaps each pair of halves: on the first page the left gets 0 + 2 = 2 and the
                // right gets 1, so the right half becomes page 1; the next page gives 4 and 3.
                case ClipType.RightNormal:
                    //此种情况代表右起装订,第二页左边裁切放到第一页右边
                    newPageNo = j == 0 ? currentCount + 2 : currentCount;
                    break;
                case ClipType.LeftNormal:
                    //此种情况代表左起装订,按原顺序依次排列
                    break;
                // First and last pages stay whole and in sequence, inner pages swap halves. With 3
                // pages: page 1 whole → 1, page 2 left → 3 and right → 2, page 3 whole → 4.
                case ClipType.RightFirstNoClip:
                    if (nPage == 0 || nPage == nTotalPages - 1)
                        isClip = false;
                    else
                        newPageNo = j == 0 ? currentCount + 2 : currentCount;
                    break;
                // Like LeftNormal, except that the first and last pages stay whole.
                case ClipType.LeftFirstNoClip:
                    if (nPage == 0 || nPage == nTotalPages - 1)
                        isClip = false;
                    break;
                // The first page's left half is page 1 and its right half the last page
                // (nTotalPages * 2), and later halves swap. With 2 pages: 1 and 4, then left 2 + 1
                // = 3 and right 3 - 1 = 2.
                case ClipType.RightSecondMax:
                    if (nPage == 0)
                    {
                        if (j == 1)
                        {
                            newPageNo = nTotalPages * 2;
                        }
                        else
                            newPageNo = 1;
                    }
                    else
                        newPageNo = j == 0 ? currentCount + 1 : currentCount - 1;
                    break;
                // Only the first page's left half moves to the end (nTotalPages * 2), and every
                // other half takes currentCount. With 2 pages the order is 4, 1, 2, 3.
                case ClipType.LeftFirstMax:
                    if (nPage == 0 && j == 0)
                    {
                        newPageNo = nTotalPages * 2;
                    }
                    else
                        newPageNo = currentCount;
                    break;
                // Any other ClipType keeps sequential numbering with clipping on.
                default:
                    break;
            }
        }
        //批量，多文件添加时使用      
        public static List<PageOrder> AutoClipPDFToSingle(IDoPageInfo m_PageInfo, IPDFMerging m_PDFMerge, List<string> orignFiles, ClipType clipType, float middleBleed, Func<int, string> GenDestPath, Action<string, int> NextProcess)
        {
            //原始文件裁切后的记录
            var pageOrder = BuildPageOrder(orignFiles, clipType);
            // GenDestPath gives each planned half its own output path, keyed by destination page
            // number, and the path is stored on the item before the file is written.
            foreach (var item in pageOrder)
            {
                string sDestPath=GenDestPath(item.DestPageNo);
                item.DestFile = sDestPath;
                if (item.IsClip)//若不需要裁切则复制过去
                {
                    ClipPDFToSingle(m_PageInfo, m_PDFMerge, item.OrignFile, sDestPath, item.LeftOrRight, middleBleed);
                }
                else
                {
                    // A failed copy ends the batch with an IOException, and the outputs already
                    // written and all originals stay in place.
                    if (!CopyFile(item.OrignFile, sDestPath))
                        throw new IOException("Failed to copy file: " + item.OrignFile);
                }
                NextProcess(item.DestFile,item.DestPageNo);
            }
            // Originals are removed only after every half has been written; the delete result is
            // dropped, so failures go unnoticed.
            DeleteFiles(orignFiles);
            return pageOrder;
        }
        
          /// <summary>
          /// Writes one half of each source page to strDesPath: j 0 keeps the left half and any
          /// other value the right. It returns true whenever nothing throws.
          /// </summary>
          public static bool ClipPDFToSingle(IDoPageInfo PageInfo, IPDFMerging PdfMerge, string strSrcPath, string strDesPath,int j, float middleBleed)
        {
            PageInfo.Open(strSrcPath);
            int nTotalPages = PageInfo.GetTotalPages();
            try
            {
                for (int i = 0; i < nTotalPages; i++)
                {
                    PdfMerge.Create(strDesPath);
                    float[] NewBox = new float[4];
                    // If AppendPage2 returns null, that page is skipped and produces no output.
                    IMergedPage page = PdfMerge.AppendPage2(strSrcPath, i + 1);
                    if (page != null)
                    {
                        page.GetCropBox(NewBox);
                        int nRotate = 0;
                        page.GetRotate(ref nRotate);
                        // Half the crop-box width, with middleBleed widening each half past the
                        // centre. For box [0,0,1200,800] and bleed 10, the left half is
                        // [0,0,610,800] and the right half [590,0,1200,800].
                        float fWidth = (NewBox[2] - NewBox[0]) / 2;
                        float fHeight = (NewBox[3] - NewBox[1]) / 2;
                        if (j == 0)
                            page.SetBox(new float[] { NewBox[0], NewBox[1], NewBox[0] + fWidth + middleBleed, NewBox[3] });
                        else
                            page.SetBox(new float[] { NewBox[0] + fWidth - middleBleed, NewBox[1], NewBox[2], NewBox[3] });
                        // The rotation read before SetBox is written back before FinishAppend.
                        page.SetRotate(nRotate);
                        PdfMerge.FinishAppend(ref page);
                    }
                }
            }
            finally
            {
                // Runs even when appending throws, closing both the merge output and the reader
                // opened before the try.
                PdfMerge.Close();
                PageInfo.Close();
            }
            return true;
        }
         /// <summary>
        /// 裁切后的文件与原文件相同
        /// </summary>
        /// <param name="PageInfo"></param>
        /// <param name="PdfMerge"></param>
        /// <param name="DesPath"></param>
        /// <param name="clipType"></param>
        /// <param name="middleBleed"></param>
        /// <returns></returns>
        public static bool AutoClipPDFToMulti(IDoPageInfo PageInfo, IPDFMerging PdfMerge, string DesPath, ClipType clipType, float middleBleed)
        {
            // Source and destination are the same file, so the original is first copied to a temp
            // file and the clipped result is then written over DesPath from that copy.
            string sTempPath = GenarateTempFileName(DesPath);
            bool bRet= CopyFile(DesPath, sTempPath);
            if (bRet)
            {
                bRet=ClipPDFToMulti(PageInfo, PdfMerge,DesPath, sTempPath, clipType, middleBleed);
                // The temp copy is deleted whatever ClipPDFToMulti returned, and a failed delete
                // is not reported.
                DeleteFiles(new List<string> { sTempPath });
            }
            // False only when the copy failed.
            return bRet;
        }

        /// <summary>
        /// Writes every planned half, plus whole unclipped pages, into strDesPath in the order that
        /// PageOrderComparer gives.
        /// </summary>
        public static bool ClipPDFToMulti(IDoPageInfo PageInfo, IPDFMerging PdfMerge, string strDesPath,string strSrcPath, ClipType clipType, float middleBleed)
        {
            PageInfo.Open(strSrcPath);
            // PageInfo is opened only to count pages; the pages themselves are read through
            // AppendPage2.
            int nTotalPages = PageInfo.GetTotalPages();
            //原始文件裁切后的记录
            var pageOrder = BuildPageOrder(nTotalPages, clipType, strSrcPath);
            //按目的文件的裁切顺序排序

            pageOrder.Sort(new PageOrderComparer());
            
            try
            {
                
                PdfMerge.Create(strDesPath);
                foreach (var item in pageOrder)
                {
                    float[] NewBox = new float[4];
                    // A source page is appended once per planned entry, found by OrignPageNo.
                    IMergedPage page = PdfMerge.AppendPage2(strSrcPath, item.OrignPageNo);
                    if (page != null)
                    {
                        page.GetCropBox(NewBox);
                        int nRotate = 0;
                        page.GetRotate(ref nRotate);
                        float fWidth = (NewBox[2] - NewBox[0]) / 2;
                        float fHeight = (NewBox[3] - NewBox[1]) / 2;
                        int i = item.LeftOrRight;
                        // Unclipped pages get their own crop box set back unchanged.
                        if (item.IsClip)
                        {
                            if (i == 0)
                                page.SetBox(new float[] { NewBox[0], NewBox[1], NewBox[0] + fWidth + middleBleed, NewBox[3] });
                            else
                                page.SetBox(new float[] { NewBox[0] + fWidth - middleBleed, NewBox[1], NewBox[2], NewBox[3] });
                        }
                       else
                            page.SetBox(new float[] { NewBox[0],NewBox[1], NewBox[2], NewBox[3] });
                        page.SetRotate(nRotate);
                        PdfMerge.FinishAppend(ref page);
                    }
                }
            }
            finally
            {
                PdfMerge.Close();
                PageInfo.Close();
            }

            return true;
        }
       
        //创建临时文件名，加上效率高的Guid重复率应该极低
        public static string GenarateTempFileName(string orignName)
        {
            // Cuts at the last '.', so the name must contain one or Substring throws. The GUID
            // goes before a forced .pdf extension, so out/a.pdf becomes out/a{guid}.pdf.
            string preName= orignName.Substring(0, orignName.LastIndexOf('.'));
            return string.Format("{0}{1}.pdf", preName, Guid.NewGuid().ToString());
        }
        public static bool DeleteFiles(List<string> files)
        {
            // Tries every file even after a failure, and returns false if any delete threw.
            bool bRet = true;
            foreach (var item in files)
            {
                try
                {
                    File.Delete(item);
                }
                catch
                {
                    bRet = false;
                }
            }

            return bRet;
        }
        public static bool CopyFile(string strSrcPath, string strDesPath)
        {
            try
            {
                // Overwrites an existing destination, and any exception turns into false.
                File.Copy(strSrcPath, strDesPath,true);
            }
            catch
            {
                return false;
            }

            return true;
        }

        
        
    }

    /// <summary>
    /// Parses "All" (in any case) or lists such as "1,3-5" into page numbers no greater than
    /// nMaxPageNo, kept in first-seen order without duplicates.
    /// </summary>
    internal class Selector
    {
        /// <summary>
        /// Set only for "All", which leaves the list empty, so Count is 0 and SelectAPage returns
        /// false.
        /// </summary>
        private bool m_bSelectAll;
        private System.Collections.ArrayList m_alPages;

        public Selector(string strSelect, int nMaxPageNo)
        {
            m_alPages = new System.Collections.ArrayList ();
            FillPagesArray(strSelect, nMaxPageNo);
        }

        public bool SelectedAll
        {
            get { return m_bSelectAll; }
        }

        public int Count
        {
            get { return m_alPages.Count; }
        }

        public System.Collections.ArrayList getSelectedPages()
        {
            return m_alPages.GetRange(0, m_alPages.Count);
        }

        public bool SelectAPage(int nPageNo)
        {
            return m_alPages.Contains(nPageNo);
        }

        protected void FillPagesArray(string strSelect, int nMaxPageNo)
        {
            if (string.Compare(strSelect, "All", true) == 0)
            {
                m_bSelectAll = true;
                return;
            }

            // '+' works as a range separator just like '-', so "2+4" equals "2-4".
            string sSp = strSelect.Replace('+', '-');

            string[] arRanges = sSp.Split(',');

            foreach (string strRange in arRanges)
            {
                string[] arItems = strRange.Split('-');
                if (arItems.Length == 1)
                {
                    // int.Parse throws on empty or non-numeric text, such as the empty segment
                    // after a trailing comma.
                    int nPage = int.Parse(arItems[0]);
                    if (nPage <= nMaxPageNo)
                    {
                        if (!m_alPages.Contains(nPage))
                            m_alPages.Add(nPage);
                    }
                }
                else
                {

                    // Only the first two parts count, so in "1-2-3" the 3 is ignored; "5-2" adds
                    // nothing because the loop never runs.
                    int nPageStart = int.Parse(arItems[0]);
                    int nPageEnd = int.Parse(arItems[1]);

                    for (int i = nPageStart; i <= nPageEnd; i++)
                    {
                        // Pages above nMaxPageNo are dropped, but there is no lower bound, so 0
                        // passes.
                        if (i <= nMaxPageNo)
                        {
                            if (!m_alPages.Contains(i))
                                m_alPages.Add(i);
                        }
                    }
                }
            }
        }
    }
}
