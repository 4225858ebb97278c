/*
 * Crops a PDF and its per-page preview JPGs to a target size, either adding white margins around
 * the detected content or adding bleed around the whole page. Process loads the cutter library,
 * zeroes the anchored margin or bleed sides, validates and converts the sizes, then runs ClipPDF,
 * ClipJpg and FinishPDFFile in that order, stopping at the first failure. ClipPDF walks the pages,
 * and for each one CalcParam fills per-page fields (content box, page size, scale, white and bleed
 * amounts) that FillPageClipInfo turns into a clip box. The same margins are saved per page in
 * JPGMarginMap, which ClipJpg later reads and divides by the page scale, so ClipJpg depends on
 * ClipPDF having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.PDF;
using Beldevo.Utils;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFModify
{
    /// <summary>
    /// Runs one PDF crop job for the host. Per-page state sits in the m_ fields and is overwritten
    /// page by page, so for each page CalcParam must run before FillPageClipInfo.
    /// </summary>
    class PDFModifyProc : SimpleProc
    {
        
        public PDFModifyProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            // The item's param must be a PDFParam, or this cast throws. ParseParam is called once,
            // at construction, before Process runs.
            param = (PDFParam)item.param;
            param.ParseParam();
        }
        /// <summary>
        /// 裁纸，返回值0为成功，非0为失败，为COM错误码
        /// </summary>
        int ClipPDF(string SrcPDF, string DesPDF, bool IsMargin, bool IsOdd)
        {
            // PageInfo stays open for the whole page loop because CalcParam reads each page's
            // media box through it. The finally block closes it on every exit, including the early
            // return and exceptions.
            PageInfo.Open(SrcPDF);
            try
            {
                m_nTotalPages = PageInfo.GetTotalPages();
                // Recreated on each call, so each page number is added only once per run.
                // CalcjpgParam uses Dictionary.Add, which throws on a duplicate key.
                JPGMarginMap = new Dictionary<int, JPGMargin>(m_nTotalPages);

                // Decides for all pages at once. If even one preview is missing, no JPG is read
                // for any page, the scale is 1 and the image size falls back to the PDF media box.
                if (CheckPreviewFiles(SrcPDF, m_nTotalPages))
                {
                    m_bPreJpgExist = true;
                }
                else
                {
                    m_bPreJpgExist = false;
                }

                PDFClipParams clipParams = new PDFClipParams
                {
                    SrcPDFFile = SrcPDF,
                    DesPDFFile = DesPDF,
                    PagesInfo = new PageClipInfo[m_nTotalPages]
                };

                // Pages are 1-based here and stored at index i - 1. CalcParam must come before
                // FillPageClipInfo for the same page, because FillPageClipInfo reads the fields
                // that CalcParam sets.
                for (int i = 1; i <= m_nTotalPages; i++)
                {
                    if (!CalcParam(SrcPDF, this.PageInfo, i))
                    {
                        // CalcParam has already reported the reason, so this returns without
                        // calling the clipper or reporting a clip result.
                        return 1;
                    }
                    clipParams.PagesInfo[i - 1] = FillPageClipInfo(i, IsMargin, IsOdd, IsMultiPage(SrcPDF));
                }

                int r = DoClipPDF(clipParams);

                this.ReportPDFClipResult(r, DesPDF);
                return r;
            }
            finally
            {
                PageInfo.Close();
            }
        }

        void ReportPDFClipResult(int r, string pdf)
        {
            // Code 3 gets its own no-permission message. Every other non-zero code gets the
            // generic failure text.
            switch (r)
            {
                case 0:
                    ReportMsg(string.Format(Resource.CLIP_PDF_SUCCESS, pdf));
                    break;
                case 3:
                    ReportMsg(string.Format(Resource.NO_PERMISSION, pdf), MessageType.ERR);
                    break;
                default:
                    ReportMsg(string.Format(Resource.CLIP_PDF_FAILED, pdf), MessageType.ERR);
                    break;
            }
        }

        /// <summary>
        /// 裁JPG
        /// </summary>
        int ClipJpg(string SrcPDF, string DesPDF)
        {
            // ToList runs the lazy FillJpgClipParams over all pages now, so a page missing from
            // JPGMarginMap throws here and not inside the clipper.
            var jpgClipParams = FillJpgClipParams(SrcPDF, DesPDF).ToList();

            if (DoClipJpg(jpgClipParams) != 0)
            {
                // Only the clipper's return value is checked, and the message names the
                // destination PDF, not the individual JPG.
                this.ReportMsg(string.Format(Resource.CLIP_JPG_FAILED, DesPDF), MessageType.ERR);
                return 1;
            }
            return 0;
        }
        
        public override int Process()
        {
            // The cutter library is loaded before any step that needs it. Everything after it is
            // inside the try, so an exception becomes an error message and result 1.
            base.Load(LoadDllType.PDFCutter);
            try
            {
                // Runs before CheckParam, so the anchored sides are zeroed while still in the
                // user's units. Zero stays zero after the conversion.
                InitMarginNodeValue();

                if (!CheckParam())
                {
                    return 1;
                }
                //1. Clip pdf
                if (ClipPDF(param.SourcePathName, param.DestPathName, param.IsMargin, param.IsOdd) != 0)
                    return 1;
                
                //3. Clip jpg
                if (ClipJpg(param.SourcePathName, param.DestPathName) != 0)
                    return 1;

                // Reached only when both clips returned 0.
                if (!this.FinishPDFFile(param.Destination))
                    return 1;
            }
            catch (Exception ex)
            {
                ReportMsg(ex.ToString(), MessageType.ERR);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 初始化修边节点的值：勾选后按开始位置将对应的页边距/出血清零。
        /// </summary>
        void InitMarginNodeValue()
        {
            // Without the checkbox, the user's four values are used as entered and CalcMargin is
            // never called.
            if(!param.IsCheckBox)
            {
                return;
            }
            // StartPos picks an anchor on a 3x3 grid read row by row: 0 to 2 along the top, 3 to 5
            // across the middle, 6 to 8 along the bottom, each row from left to right. Index 0 is
            // up, 1 down, 2 left and 3 right (see ResetWhiteAndBleed). Each case zeroes the sides
            // away from the anchor, and CalcMargin later computes them. For example, StartPos 0
            // keeps up and left and clears down and right.
            if (param.IsMargin)
            {
                
                //修边设定修改了开始位置之后，无论成品长、高和4个页边距的值设定为多少，都按开始位置设定对应边距为0
                if (param.StartPos == 0)
                {
                    param.MarginSize[1] = 0;
                    param.MarginSize[3] = 0;
                }
                if (param.StartPos == 1)
                {
                    // Array.Clear(array, 1, 3) clears indexes 1, 2 and 3, which are down, left and
                    // right. Only up is kept, for a top-centre anchor.
                    Array.Clear(param.MarginSize, 1, 3);
                }
                if (param.StartPos == 2)
                {
                    Array.Clear(param.MarginSize, 1, 2);
                }
                if (param.StartPos == 3)
                {
                    param.MarginSize[0] = 0;
                    param.MarginSize[1] = 0;
                    param.MarginSize[3] = 0;
                }
                if (param.StartPos == 4)
                {
                    // Centre anchor: all four values are cleared because CalcMargin splits the
                    // spare space evenly in both directions.
                    Array.Clear(param.MarginSize, 0, 4);
                }
                if (param.StartPos == 5)
                {
                    Array.Clear(param.MarginSize, 0, 3);
                }
                if (param.StartPos == 6)
                {
                    param.MarginSize[0] = 0;
                    param.MarginSize[3] = 0;
                }
                if (param.StartPos == 7)
                {
                    param.MarginSize[0] = 0;
                    param.MarginSize[3] = 0;
                    param.MarginSize[2] = 0;
                }
                if (param.StartPos == 8)
                {
                    param.MarginSize[0] = 0;
                    param.MarginSize[2] = 0;
                }
            }
            else
            {
                //出血设定修改了开始位置之后，无论成品长、高和4个页边距的值设定为多少，都按开始位置设定对应边距为0
                if (param.StartPos == 0)
                {
                    // The index layout and anchor meanings are the same as in the margin branch
                    // above, applied here to the bleed values.
                    param.BleedSize[1] = 0;
                    param.BleedSize[3] = 0;
                }
                if (param.StartPos == 1)
                {
                    Array.Clear(param.BleedSize, 1, 3);
                }
                if (param.StartPos == 2)
                {
                    Array.Clear(param.BleedSize, 1, 2);
                }
                if (param.StartPos == 3)
                {
                    param.BleedSize[0] = 0;
                    param.BleedSize[1] = 0;
                    param.BleedSize[3] = 0;
                }
                if (param.StartPos == 4)
                {
                    Array.Clear(param.BleedSize, 0, 4);

                }
                if (param.StartPos == 5)
                {
                    Array.Clear(param.BleedSize, 0, 3);
                }
                if (param.StartPos == 6)
                {
                    param.BleedSize[0] = 0;
                    param.BleedSize[3] = 0;
                }
                if (param.StartPos == 7)
                {
                    param.BleedSize[0] = 0;
                    param.BleedSize[3] = 0;
                    param.BleedSize[2] = 0;
                }
                if (param.StartPos == 8)
                {
                    param.BleedSize[0] = 0;
                    param.BleedSize[2] = 0;
                }
            }
        }

        private bool CheckPreviewFiles(string PDFFile, int TotalPages)
        {
            var previewFiles = PreviewFilesNotExsit(PDFFile, TotalPages);
            if (previewFiles.Count() > 0)
            {
                foreach (var f in previewFiles)
                {
                    ReportMsg(string.Format(Resource.NO_JPG, f), MessageType.WARN);
                }
                return false;
            }
            return true;
        }
        private IEnumerable<string> PreviewFilesNotExsit(string PDFFile, int TotalPages)
        {
            return PreviewFiles(PDFFile, TotalPages).Where(o => !File.Exists(o));
        }

        private bool CheckParam()
        {
            // Only the array for the active mode is range checked, and there is no lower bound.
            // The other arrays are converted without any check.
            bool r = false;
            if (param.IsMargin)
            {
                if (param.MarginSize.All(f => f <= 1000f))
                {
                    r = true;
                }
            }
            else if (param.BleedSize.All(f => f <= 1000f))
            {
                r = true;
            }
            if (r)
            { 
                // 72/25.4 is the millimetre-to-point factor, so 10 becomes about 28.35. The arrays
                // on param are replaced, so calling CheckParam a second time would scale them
                // again.
                param.MarginSize = param.MarginSize.Select(f => f*72/25.4f).ToArray();
                param.BleedSize = param.BleedSize.Select(f => f*72/25.4f).ToArray();
                param.SpecifySize = param.SpecifySize.Select(f => f*72/25.4f).ToArray();
                return true;
            }
            // Reached when any value in the active array exceeds 1000.
            ReportMsg(Resource.MARGIN_OVERFLOW,MessageType.ERR);
            return false;
        }
        
        /// <summary>
        /// 计算页边距
        /// </summary>
        private void CalcMargin()
        {
            // The content width is m_Right - m_Left and the height is m_Top - m_Bottom, both from
            // the scaled core box. The sides not fixed by the anchor take the rest of SpecifySize.
            // With a target width of 600, content 500 and left 20 (StartPos 0), right becomes 80.
            // In the centred column (1, 4, 7) each side gets 50. Results go negative when the
            // content is larger than the target.
            if (param.IsMargin)
            {
                if (param.StartPos == 0)
                {
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 1)
                {
                    // Right is computed as the remainder, not as a second half, so that left,
                    // right and content add back up to SpecifySize[0].
                    m_LeftWhite = (param.SpecifySize[0] - (m_Right - m_Left)) / 2;
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 2)
                {
                    m_LeftWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_RightWhite;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 3)
                {
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_UpWhite = (param.SpecifySize[1] - (m_Top - m_Bottom)) / 2;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 4)
                {
                    m_LeftWhite = (param.SpecifySize[0] - (m_Right - m_Left)) / 2;
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_UpWhite = (param.SpecifySize[1] - (m_Top - m_Bottom)) / 2;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 5)
                {
                    m_LeftWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_RightWhite;
                    m_UpWhite = (param.SpecifySize[1] - (m_Top - m_Bottom)) / 2;
                    m_DownWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_UpWhite;
                }
                else if (param.StartPos == 6)
                {
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_UpWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_DownWhite;
                }
                else if (param.StartPos == 7)
                {
                    m_LeftWhite = (param.SpecifySize[0] - (m_Right - m_Left)) / 2;
                    m_RightWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_LeftWhite;
                    m_UpWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_DownWhite;
                }
                else if (param.StartPos == 8)
                {
                    m_LeftWhite = param.SpecifySize[0] - (m_Right - m_Left) - m_RightWhite;
                    m_UpWhite = param.SpecifySize[1] - (m_Top - m_Bottom) - m_DownWhite;
                }
            }
            else
            {
                if (param.StartPos == 0)
                {
                    // Bleed mode fills around the whole media box (m_PDFWidth, m_PDFHeight)
                    // instead of the content box, with the same anchor rules.
                    m_RightBleed = param.SpecifySize[0] - m_PDFWidth - m_LeftBleed;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 1)
                {
                    m_LeftBleed = ((param.SpecifySize[0]) - m_PDFWidth) / 2;
                    m_RightBleed =  param.SpecifySize[0] -m_PDFWidth - m_LeftBleed;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 2)
                {
                    m_LeftBleed = param.SpecifySize[0] - m_PDFWidth - m_RightBleed;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 3)
                {
                    m_RightBleed = param.SpecifySize[0] - m_PDFWidth - m_LeftBleed;
                    m_UpBleed = (param.SpecifySize[1] - m_PDFHeight) / 2;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 4)
                {
                    m_LeftBleed = (param.SpecifySize[0] - m_PDFWidth) / 2;
                    m_RightBleed = param.SpecifySize[0] - m_PDFWidth - m_LeftBleed;
                    m_UpBleed = (param.SpecifySize[1] - m_PDFHeight) / 2;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 5)
                {
                    m_LeftBleed = param.SpecifySize[0] - m_PDFWidth - m_RightBleed;
                    m_UpBleed = (param.SpecifySize[1] - m_PDFHeight) / 2;
                    m_DownBleed = param.SpecifySize[1] - m_PDFHeight - m_UpBleed;
                }
                else if (param.StartPos == 6)
                {
                    m_RightBleed = param.SpecifySize[0] - m_PDFWidth - m_LeftBleed;
                    m_UpBleed = param.SpecifySize[1] - m_PDFHeight - m_DownBleed;
                }
                else if (param.StartPos == 7)
                {
                    m_LeftBleed = (param.SpecifySize[0] - m_PDFWidth) / 2;
                    m_RightBleed = param.SpecifySize[0] - m_PDFWidth - m_LeftBleed;
                    m_UpBleed = param.SpecifySize[1] - m_PDFHeight - m_DownBleed;
                }
                else if (param.StartPos == 8)
                {
                    m_LeftBleed = param.SpecifySize[0] - m_PDFWidth - m_RightBleed;
                    m_UpBleed = param.SpecifySize[1] - m_PDFHeight - m_DownBleed;
                }
            }

        }

        /// <summary>
        /// 根据高度比值计算缩放比
        /// </summary>
        private float CalcScale(float jpgHeight,IDoPageInfo info, int PageNo)
        {

            // The media box comes back as integers and is stored divided by 1000. This happens
            // even when no preview exists, and CalcjpgParam relies on it for its fallback size.
            IPageInfoObj pageInfoObj = info.GetPageInfo(PageNo);
            int width;
            int height;
            pageInfoObj.GetMediaBox(out width, out height);
            m_PDFWidth = (float)width / 1000;
            m_PDFHeight = (float)height / 1000;

            if (!m_bPreJpgExist)
            {
                return 1.0f;
            }
            // height is an int and the divisor is a float, so this is float division, equal to
            // m_PDFHeight / jpgHeight. Ratios near common sizes snap: (0.9, 1.1) to 1, (0.4, 0.6)
            // to 0.5, (0.7, 0.8) to 0.75 and (1.9, 2.1) to 2. The ranges do not overlap, so their
            // order does not matter. For example, a media height of 842000 and a 1700-high JPG
            // give 0.495, which snaps to 0.5, while 0.65 stays as it is.
            float scale = height / (jpgHeight * 1000);
            if (scale < 1.1 && scale > 0.9)
            {
                scale = 1.0f;
            }
            if (scale < 0.6 && scale > 0.4)
            {
                scale = 0.5f;
            }
            if (scale < 2.1 && scale > 1.9)
            {
                scale = 2.0f;
            }
            if (scale < 0.8 && scale > 0.7)
            {
                scale = 0.75f;
            }
            return scale;
        }
        private float CalcScale(float jpgHeight, string pdffile, int PageNo)
        {
            // Self-contained variant: it loads the shell library and opens and closes PageInfo
            // around the same calculation.
            base.Load(LoadDllType.PDFShell);
            PageInfo.Open(pdffile);
            float scale = CalcScale(jpgHeight, PageInfo, PageNo);
            PageInfo.Close();
            return scale;
        }

        IEnumerable<string> PreviewFiles(string PDFFile, int TotalPages)
        {
            // The naming depends on IsMultiPage: one numbered preview per page, or a single
            // preview for the whole file. Path.ChangeExtension with null strips the extension, and
            // D4 pads to four digits, so A.pdf page 12 gives A_p0012_Pre.jpg.
            if (IsMultiPage(PDFFile))
            {
                for (int i = 1; i <= TotalPages; i++)
                {
                    yield return Path.ChangeExtension(PDFFile, null) + string.Format("_p{0:D4}_Pre.jpg", i);
                }
            }
            else
            {
                yield return Path.ChangeExtension(PDFFile, null) + "_Pre.jpg";
            }
        }

        /// <summary>
        /// 文件路径，A.pdf  －>  A_p0001_Pre.jpg (多页)
        /// A.pdf  -> A_Pre.jpg  (单页)
        /// </summary>
        string PreviewFile(string PDFFile, int PageNo)
        {
            if (IsMultiPage(PDFFile))
            {
                return Path.ChangeExtension(PDFFile, null) + string.Format("_p{0:D4}_Pre.jpg", PageNo);
            }
            return Path.ChangeExtension(PDFFile, null) + "_Pre.jpg";
        }
        /// <summary>
        /// Chooses the naming scheme from the source PDF but builds the path from the destination,
        /// giving where the clipped preview is written next to the output PDF.
        /// </summary>
        string PreviewFile(string SrcFile, string DesFile, int PageNo)
        {
            if (IsMultiPage(SrcFile))
            {
                return Path.ChangeExtension(DesFile, null) + string.Format("_p{0:D4}_Pre.jpg", PageNo);
            }
            return Path.ChangeExtension(DesFile, null) + "_Pre.jpg";
        }
        private bool CalcjpgParam(string PDFFile, IDoPageInfo info, int PageNo)
        {
            if (m_bPreJpgExist)
            {
                // GetCoreBox fills top, bottom, left and right, in that argument order and in the
                // JPG's own units. They are scaled to PDF units below.
                string JpgFile = PreviewFile(PDFFile, PageNo);
                DoImage doimage = new DoImage(JpgFile);
                this.m_Width = doimage.Width;
                this.m_Height = doimage.Height;
                doimage.GetCoreBox(out this.m_Top, out this.m_Bottom, out this.m_Left, out this.m_Right);
            }

            // Passes the JPG height read above. Without a preview, CalcScale returns 1 before
            // using it, so the value of m_Height does not matter there.
            float scale = CalcScale(this.m_Height, info, PageNo);
            if (!m_bPreJpgExist)
            {
                m_Width = m_PDFWidth;
                m_Height = m_PDFHeight;
            }
            // Everything is multiplied by the same scale, which puts the image size and core box
            // in the PDF's units. FillJpgClipParams divides by the stored scale to go back.
            m_Width *= scale;
            m_Height *= scale;
            m_Top *= scale;
            m_Bottom *= scale;
            m_Left *= scale;
            m_Right *= scale;
            // Only the scale is known at this point. FillPageClipInfo fills this page's four
            // margins later.
            JPGMarginMap.Add(PageNo, new JPGMargin { Scale = scale });
            return this.CheckDimension();
        }

        private bool CheckDimension()
        {
            // A core box with left beyond right, or bottom above top, means no content was found.
            // This is the only failure this method returns.
            if (param.IsMargin)
            {
                if (m_Left > m_Right || m_Bottom > m_Top)
                {
                    ReportMsg(Resource.BLANK_FILE, MessageType.ERR);
                    return false;
                }
            }
            // Runs before CalcMargin, so it sees the values from ResetWhiteAndBleed with the
            // anchor-zeroed sides. A total larger than SpecifySize only raises a warning, and the
            // method still returns true.
            if (param.IsCheckBox)
            {
                float NowWidth,NowHeight;
                if (param.IsMargin)
                {
                    NowWidth  = m_LeftWhite + m_RightWhite + m_Right - m_Left;
                    NowHeight = m_UpWhite + m_DownWhite + m_Top - m_Bottom;
                }
                else
                {
                    NowWidth = m_LeftBleed + m_RightBleed +m_PDFWidth;
                    NowHeight = m_UpBleed + m_DownBleed +m_PDFHeight;
                }
                if (param.SpecifySize[0] < NowWidth ||
                    param.SpecifySize[1] < NowHeight)
                {
                    ReportMsg(Resource.MARGIN_BIG, MessageType.WARN);
                }
            }
            
            return true;
        }

        void ResetWhiteAndBleed()
        {
            // Reloaded for every page because CalcMargin overwrites these fields. Without this,
            // CheckDimension on the next page would see the previous page's computed sides. The
            // index order is up, down, left, right.
            m_UpWhite = param.MarginSize[0];
            m_DownWhite = param.MarginSize[1];
            m_LeftWhite = param.MarginSize[2];
            m_RightWhite = param.MarginSize[3];
            m_UpBleed = param.BleedSize[0];
            m_DownBleed = param.BleedSize[1];
            m_LeftBleed = param.BleedSize[2];
            m_RightBleed = param.BleedSize[3];
        }
        private bool CalcParam(string PDFFile, IDoPageInfo info, int PageNo)
        {
            // The order matters: the reset supplies the user values, CalcjpgParam sets the content
            // box, page size and scale, and only then can CalcMargin fill the free sides.
            this.ResetWhiteAndBleed();
            if (!this.CalcjpgParam(PDFFile, info, PageNo))
            {
                return false;
            }
            if (param.IsCheckBox)
            {
                this.CalcMargin();
            }

            if (!param.IsMargin)
            {
                // Bleed mode only. This fails when a negative bleed is larger than the gap between
                // the core box and that page edge (for example m_Left 5 with a left bleed of -8),
                // or when the resulting width or height falls below 1.
                if (this.m_Left + this.m_LeftBleed < 0 || this.m_Bottom + this.m_DownBleed < 0 || this.m_Width + this.m_RightBleed - this.m_Right < 0 || this.m_Height + this.m_UpBleed - this.m_Top < 0 || this.m_LeftBleed + this.m_RightBleed + this.m_Width < 1 || this.m_UpBleed + this.m_DownBleed + this.m_Height < 1)
                {
                    this.ReportMsg(Resource.MARGIN_OVERFLOW, MessageType.ERR);
                    return false;
                }
            }
            return true;
        }
        static bool IsExtendClip()
        {
            // Resolved against the current working directory, not the executable's folder. A null
            // value gives false, and any text bool.Parse rejects makes it throw, which Process
            // catches and reports. The file is read again for every page.
            string configFile = Path.Combine(Environment.CurrentDirectory, "Sysdata\\MarginExtendConfig.ini");
            INIFileAccessor ini = new INIFileAccessor(configFile);
            var flag = ini.GetValue("Margin", "Extend");
            return flag == null ? false : bool.Parse(flag);
        }
        /// <summary>
        /// 填充裁切信息
        /// </summary>
        PageClipInfo FillPageClipInfo(int PageNum, bool IsMargin, bool IsOdd, bool IsMultiPage)
        {
            // Extend mode grows the core box by one unit on the right and on the top, but only
            // where that stays within the scaled image size, so slightly less is cut away there.
            if (IsMargin && IsExtendClip())
            {
                if (m_Right + 1f <= m_Width)
                {
                    m_Right += 1f;
                }
                if (m_Top + 1f <= m_Height)
                {
                    m_Top += 1f;
                }
            }
            float LeftMargin, BottomMargin, RightMargin, TopMargin;
            if (IsMargin)
            {
                // Margin mode: each value is the gap between the content and the page edge minus
                // the wanted white. With m_Left 40 and a left white of 10, the left clip is 30. A
                // white larger than the gap gives a negative value. The right and top gaps are
                // floored at 0 before the white is subtracted.
                LeftMargin = m_Left - m_LeftWhite;
                BottomMargin = m_Bottom - m_DownWhite;
                RightMargin = Math.Max(m_PDFWidth - m_Right, 0) - m_RightWhite;
                TopMargin = Math.Max(m_PDFHeight - m_Top, 0) - m_UpWhite;
            }
            else if (IsOdd)
            {
                // Swaps the left and right bleed for even pages of a multi-page file, or for a
                // single-page file whose DividedIndex is odd. For example, page 2 uses the right
                // bleed on its left edge.
                if ((!IsMultiPage && param.DividedIndex % 2 == 1) || 
                    (IsMultiPage && PageNum %2==0))
                {
                    LeftMargin = 0 - m_RightBleed;
                    BottomMargin = 0 - m_DownBleed;
                    RightMargin = 0 - m_LeftBleed;
                    TopMargin = 0 - m_UpBleed;
                }
                else
                {
                    LeftMargin = 0 - m_LeftBleed;
                    BottomMargin = 0 - m_DownBleed;
                    RightMargin = 0 - m_RightBleed;
                    TopMargin = 0 - m_UpBleed;
                }
            }
            else
            {
                // Bleed is passed as the negated amount, so a positive bleed gives a negative clip
                // value on that side.
                LeftMargin = 0 - m_LeftBleed;
                BottomMargin = 0 - m_DownBleed;
                RightMargin = 0 - m_RightBleed;
                TopMargin = 0 - m_UpBleed;
            }
            
            // Saved for ClipJpg and keyed by page. The entry must already exist from CalcjpgParam,
            // or the indexer throws.
            this.JPGMarginMap[PageNum].JpgLeftMargin = LeftMargin;
            this.JPGMarginMap[PageNum].JpgBottomMargin = BottomMargin;
            this.JPGMarginMap[PageNum].JpgRightMargin = RightMargin;
            this.JPGMarginMap[PageNum].JpgTopMargin = TopMargin;

            // ClipMarginBox order is left, bottom, right, top.
            return new PageClipInfo
            {
                PageNo = PageNum,
                ClipMarginBox = new float[]{LeftMargin,BottomMargin,RightMargin,TopMargin}
            }; 
        }
        IEnumerable<JpgClipParams> FillJpgClipParams(string SrcPDF, string DesPDF)
        {
            // Lazy, and driven by m_nTotalPages from the last ClipPDF call. Dividing by the page's
            // scale turns PDF-unit margins back into JPG units: with scale 0.5, a left clip of 30
            // becomes 60.
            for (int i = 1; i <= this.m_nTotalPages; i++)
            {
                var margin = this.JPGMarginMap[i];
                yield return new JpgClipParams
                {
                    SrcJpgFile = this.PreviewFile(SrcPDF, i),
                    DesJpgFile = this.PreviewFile(SrcPDF, DesPDF, i),
                    MarginBox = new float[]{
                            margin.JpgLeftMargin/margin.Scale, 
                            margin.JpgBottomMargin/margin.Scale,
                            margin.JpgRightMargin/margin.Scale,
                            margin.JpgTopMargin/margin.Scale
                        }
                };
            }
        }
        int DoClipPDF(PDFClipParams ClipParam)
        {
            // IClip is looked up from the extension-point registry on each call. The PDF clip is
            // given the COM host and the JPG clip is not.
            var clip = Beldevo.Brabetra.ExtPoint.Services.Find<IClip>();
            return (int)clip.ClipPDF(this.COMHost, ClipParam);
        }
        int DoClipJpg(IEnumerable<JpgClipParams> ClipParam)
        {
            var clip = Beldevo.Brabetra.ExtPoint.Services.Find<IClip>();
            // The result is cast to int, and ClipJpg treats any non-zero value as failure.
            return (int)clip.ClipJpg(ClipParam);
        }
    }

}
