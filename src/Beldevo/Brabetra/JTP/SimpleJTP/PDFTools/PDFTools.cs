/*
 * Runs one PDF job through a fixed chain of steps: decrypt or encrypt the source, scale its pages
 * into the destination file, convert spot colors, optionally convert to gray, then rescale any
 * existing preview image. The steps share state through param, whose DestPathName each step reads
 * and rewrites in place, and through tempFile, which the scaling step sets and the spot-color step
 * consumes and deletes. Every step returns 0 to continue or nonzero to stop. Process returns 1 at
 * the first failure, and FinishPDFFile runs only after all steps succeed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Beldevo.Collections;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process;
using Beldevo.PDFColor;
using Beldevo.Workflow.Resource.PDFTools;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    /// <summary>
    /// Job processor for PDF pages. It needs the host to provide a PDFTools resource component
    /// (ResComHost) and the merge, page-info and gray-conversion objects used below.
    /// </summary>
    public class PDFToolsProc : SimpleProc
    {
        /// <summary>
        /// The item's param must be a PDFParam, or the cast throws. ParseParam is called before any
        /// step reads the zoom, scale or spot settings.
        /// </summary>
        public PDFToolsProc(SimpleHost host, ref SimpleProcItem item)
            : base(host, ref item)
        {
            param = (PDFParam)item.param;
            this.param.ParseParam();
        }
        /// <summary>
        /// Returns 0 on success and 1 on any failure. Any exception thrown by a step is reported as
        /// an error and also yields 1.
        /// </summary>
        public int Process()
        {
            EncrptType encryType = new EncrptType();
            try
            {
                
                // Loads the PDFTools libraries before any step that uses PDFMerge, PageInfo or
                // PDF2Gray.
                this.Load(Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc.LoadDllType.PDFTools);
                //加密解密
                if (this.EncryptProcess(param.SourcePathName, ref encryType) != 0)
                {
                    return 1;
                }
                //缩放
                float ScaleX = 1.0f;
                float ScaleY = 1.0f;
                // ScaleX and ScaleY come back holding the factors computed for the last page. They
                // are in the page's on-screen orientation, which is why they can be applied
                // directly to the preview image.
                if (ScalePDFProc(ref ScaleX, ref ScaleY) != 0)
                {
                    return 1;
                }
                //色彩转换
                if (FZSpotProc() != 0)
                {
                    return 1;
                }
                //灰度转化
                if (Convert2GrayProc() != 0)
                {
                    return 1;
                }
                //生成预览图
                if (GenPreview(ScaleX, ScaleY) != 0)
                {
                    return 1;
                }
                // Hands the finished DestPathName to the base class for delivery to Destination.
                return FinishPDFFile(param.Destination) ? 0 : 1;
            }
            catch (Exception ex)
            {
                ReportMsg(ex.ToString(), MessageType.error);
                return 1;
            }
        }
        /// <summary>
        /// Writes the scaled PDF to DestPathName and returns 0 on success. When no scaling is
        /// needed, it copies the source unchanged instead.
        /// </summary>
        private int ScalePDFProc(ref float ScaleX, ref float ScaleY)
        {
            // A missing source fails the job before any output file is created.
            if (!CheckFileExist(param.SourcePathName))
            {
                return 1;
            }
            //无缩放
            if (param.ZoomMode == 0)
            {
                // With ZoomMode 0 the output is a plain copy, tempFile stays unset, and the scale
                // factors remain 1.
                File.Copy(param.SourcePathName, param.DestPathName, true);
                return 0;
            }
            //按比例且无缩放
            if (param.ZoomMode == 1 && param.ScaleMode == 1)
            {
                // Unequal scaling with a zero factor on either axis is treated as no scaling, not
                // as a zero-size page.
                if (param.ScaleX == 0 || param.ScaleY == 0)
                {
                    File.Copy(param.SourcePathName, param.DestPathName, true);
                    return 0;
                }
            }
            try
            {
                // Creates a new PDF at DestPathName. Each source page is appended, resized, and
                // finished in order.
                PDFMerge.Create(param.DestPathName);
                int nTotalPage = GetTotalPageNumber(param.SourcePathName);
                for (int idx = 0; idx < nTotalPage; idx++)
                {
                    // Page numbers are 1-based, while idx is 0-based. A null page is skipped, so
                    // it is not written to the output.
                    Beldevo.PDF.IMergedPage tPage = this.PDFMerge.AppendPage2(param.SourcePathName, idx + 1);
                    if (tPage != null)
                    {
                        float[] fbox = new float[4];
                        float[] newbox = new float[4];
                        int rotate = 0;
                        int nErr = 0;
                        tPage.GetMediaBox(fbox);
                        tPage.GetRotate(ref rotate);

                        // Width and height come from the MediaBox corners, for example
                        // (0,0,595,842) gives w=595 and h=842.
                        float w = fbox[2] - fbox[0];
                        float h = fbox[3] - fbox[1];
                        // True only for quarter turns: rotate 90 gives 90%180/90 = 1 and rotate
                        // 270 gives 1, while rotate 0 or 180 gives 0.
                        if (rotate % 180 / 90 != 0)//逆时针旋转90度
                        {
                            // On a quarter-turned page the displayed width is h. The factors are
                            // computed for the displayed axes and then swapped back onto the
                            // page's own x and y axes.
                            nErr = CalScaleParam(h, w, ref ScaleX, ref ScaleY);
                            tPage.SetScaleRadio(ScaleY, ScaleX);
                            newbox[0] = ScaleY * fbox[0];
                            newbox[1] = ScaleX * fbox[1];
                            newbox[2] = ScaleY * fbox[2];
                            newbox[3] = ScaleX * fbox[3];
                        }
                        else
                        {
                            nErr = CalScaleParam(w, h, ref ScaleX, ref ScaleY);
                            tPage.SetScaleRadio(ScaleX, ScaleY);
                            newbox[0] = ScaleX * fbox[0];
                            newbox[1] = ScaleY * fbox[1];
                            newbox[2] = ScaleX * fbox[2];
                            newbox[3] = ScaleY * fbox[3];
                        }
                        // Scaling the box corners keeps the page box in proportion to the scaled
                        // content. Its origin moves too whenever the box does not start at 0.
                        tPage.SetBox(newbox);
                        this.PDFMerge.FinishAppend(ref tPage);
                        // An unknown ZoomMode is only detected after the page is finished. The
                        // throw sends control to the catch, which reports the file as damaged.
                        if (nErr != 0)
                        {
                            throw new Exception();
                        }
                    }
                }
                this.PDFMerge.Close();
                // Keeps a copy of the scaled PDF in the temp folder under the destination file
                // name. FZSpotProc uses this copy as its input and deletes it afterwards.
                this.tempFile = Path.Combine(Path.GetTempPath(), param.DestFileName);
                File.Copy(param.DestPathName, tempFile, true);
                string str = string.Format(global::Beldevo.Workflow.Resource.Resource.Scale_Finish, param.SourcePathName);
                ReportMsg(str, MessageType.info);
            }
            catch (Exception ex)
            {
                // Closes the merger so the partly written output is released before reporting.
                this.PDFMerge.Close();
                string str = string.Format("{0} {1}", param.SourcePathName, global::Beldevo.Workflow.Resource.Resource.PDF_DAM);
                ReportMsg(str, MessageType.error);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Computes x and y factors for a page of width w and height h according to ZoomMode. It
        /// returns 1 only for an unknown mode, in which case scalex and scaley keep their incoming
        /// values.
        /// </summary>
        private int CalScaleParam(float w,float h,ref float scalex,ref float scaley)
        {
            //缩放比例
            int nErr = 0;
            switch (param.ZoomMode)
            {
                case 1://按照比例
                    if (param.ScaleMode == 0)//等比例
                    {
                        // Percent values become factors: Scale 50 gives 0.5 on both axes.
                        scalex = scaley = param.Scale / 100f;
                    }
                    else//不等比例
                    {
                        scalex = param.ScaleX / 100f;
                        scaley = param.ScaleY / 100f;
                    }
                    break;
                case 2://自适应
                    // Fit mode: each factor is the target size divided by the page size, so the
                    // page fills Width by Height.
                    scalex = param.Width / w;
                    scaley = param.Height / h;
                    // Keeps the aspect ratio by taking the smaller factor. For Width 200, Height
                    // 300 and a 100 by 100 page, the factors 2 and 3 both become 2, so the page
                    // fits inside the target.
                    if (param.FigPage)//整版载入PDF
                    {
                        if (scalex > scaley)
                        {
                            scalex = scaley;
                        }
                        else
                        {
                            scaley = scalex;
                        }
                    }
                    break;
                case 0://无缩放
                    break;
                default:
                    nErr = 1;
                    break;
            }
            return nErr;
        }
        /// <summary>
        /// Chooses spot-color handling by SpotType: 0 or unknown does nothing, 1 and 2 run the
        /// color component, and 3 runs a Pantone rename.
        /// </summary>
        private int FZSpotProc()
        {
            switch (param.SpotType)
            {
                case 0:
                    return 0;
                case 1:
                case 2:
                    //调用色彩转换组件
                    IPDFColorFace FZColorCOM = ((IResInstPDFTools)base.ResComHost).COM_PDFColorFace;
                    // When scaling produced a temp copy, that copy becomes the component's input
                    // in place of the file the item names.
                    PDFColorItem pdfColorItem = param.Item;
                    if(!string.IsNullOrEmpty(this.tempFile))
                    {
                        pdfColorItem.file = this.tempFile;
                    }
                    //判断是否含有专色字符
                    bool hasSpot = false;                    
                    // Scans pages from 1 and stops at the first page that lists any spot color.
                    // The component runs only if one is found; otherwise iRet stays 0 and the step
                    // succeeds.
                    Beldevo.Brabetra.PageInfoClass pageObj = new Beldevo.Brabetra.PageInfoClass();
                    pageObj.OpenPDF(pdfColorItem.file);
                    for(int i =1;i<=pageObj.GetPageCount();++i)
                    {
                        pageObj.SetCurPage(i);
                        Dictionary<string, byte[]> colorNames = pageObj.SpotColors();
                        if(colorNames.Count>0)
                        {
                            hasSpot = true;
                            break;
                        }
                    }
                    pageObj.ClosePDF();


                    int iRet = 0;
                    if(hasSpot)
                    {
                        iRet = (int)FZColorCOM.Process(ref pdfColorItem);
                        if (iRet == 0)
                        {
                            string Info = string.Format(global::Beldevo.Workflow.Resource.Resource.PDFColor_Succ, param.SourceFileName);
                            ReportMsg(Info, MessageType.info);
                        }
                        else
                        {
                            string strInfo = string.Format(global::Beldevo.Workflow.Resource.Resource.PDFColor_Fail, pdfColorItem.file);
                            ReportMsg(strInfo, MessageType.error);
                        }
                    }
                    // The temp copy is deleted whether the conversion ran, succeeded or failed.
                    if (!string.IsNullOrEmpty(this.tempFile) && File.Exists(this.tempFile))//删除临时文件
                    {
                        File.Delete(this.tempFile); 
                    } 
                    return iRet;
                case 3:
                    //调用pantone替换
                    if (SpotPDFProc() != 0)
                    {
                        return 1;
                    }
                    return 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Rewrites DestPathName with its spot colors renamed. SpotPosfix is passed as 1 or 0 along
        /// with Suffix. Output goes to a temp file that then replaces the destination.
        /// </summary>
        private int SpotPDFProc()
        {
            string temp;
            temp = Path.GetTempFileName();

            try
            {
                // The destination is opened, transformed into temp and closed before it is
                // deleted. This order keeps the file from being deleted while it is still open.
                PageInfo.Open(param.DestPathName);
                ((Beldevo.PDF.IColorName)PageInfo).ColorTransform(temp, param.SpotPosfix ? 1 : 0, param.Suffix);
                PageInfo.Close();

                File.Delete(param.DestPathName);
                File.Move(temp, param.DestPathName);

                //成功提示信息
                string info = string.Format("{0} {1}", param.SourcePathName, global::Beldevo.Workflow.Resource.Resource.ReplateColor);
                ReportMsg(info, MessageType.info);
            }
            catch
            {
                string info = string.Format("{0} {1}", param.DestPathName, global::Beldevo.Workflow.Resource.Resource.PDF_DAM);
                ReportMsg(info, MessageType.error);
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// When Conv2Gray is set, converts DestPathName to grayscale through a temp file. Returns 1
        /// if the converter reports a nonzero code or anything throws.
        /// </summary>
        private int Convert2GrayProc()
        {
            if(!param.Conv2Gray)
            {
                return 0;
            }
            string tmpPath = Path.GetTempFileName();
            try
            {
                // Looks up the registered IPDFOpen service. The callback it returns for this file
                // is applied to PDF2Gray before conversion, so the converter is prepared to open
                // DestPathName.
                IPDFOpen DefaultCryptor = ExtPoint.Services.Find<IPDFOpen>();
                Action<Object> OnCompleted = DefaultCryptor.Cryptor(base.COMHost, param.DestPathName);
                OnCompleted(this.PDF2Gray);
                int iRet = this.PDF2Gray.ProcessPdfFile2Gray(param.DestPathName, tmpPath);
                if (iRet != 0)
                {
                    string failinfo = string.Format("{0} {1}", iRet, global::Beldevo.Workflow.Resource.Resource.Convert2Grary_Fail);
                    ReportMsg(failinfo, MessageType.error);
                    return 1;
                }
                // The original is replaced only after the converter returns 0. On failure the
                // destination is left as it was.
                File.Delete(param.DestPathName);
                File.Move(tmpPath, param.DestPathName);
                string sucinfo = string.Format("{0} {1}", iRet, global::Beldevo.Workflow.Resource.Resource.Convert2Grary_Suc);
                ReportMsg(sucinfo, MessageType.info);
            }
            catch (Exception ex)
            {
                string failinfo = string.Format("{0} {1}", ex.ToString(), global::Beldevo.Workflow.Resource.Resource.Convert2Grary_Fail);
                ReportMsg(failinfo, MessageType.error);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 按缩放比例缩放源预览图，生成目标预览图和缩略图
        /// </summary>
        private int GenPreview(float ScaleX, float ScaleY)
        {
            // A zero factor would give an empty image, so the preview step is skipped.
            if (ScaleX == 0 || ScaleY == 0)
            {
                return 0;
            }
            // For multi-page sources, each page has its own PDF and preview named with a
            // four-digit page suffix. Failures on single pages are ignored here and the step
            // returns 0.
            if (IsMultiPage(param.SourcePathName))
            {
                int nTotalPage = GetTotalPageNumber(param.SourcePathName);
                for (int idx = 1; idx <= nTotalPage; idx++)
                {
                    // ChangeExtension with null strips the extension, so page 3 of C:\job\a.pdf
                    // becomes C:\job\a_p0003.pdf.
                    string sourceSubPDF = Path.ChangeExtension(param.SourcePathName, null) + string.Format("_p{0:D4}.pdf", idx);
                    string destSubPDF = Path.ChangeExtension(param.DestPathName, null) + string.Format("_p{0:D4}.pdf", idx);
                    GenPreviewIn(ScaleX, ScaleY, sourceSubPDF, destSubPDF);
                }
            }
            else
            {
                return GenPreviewIn(ScaleX, ScaleY, param.SourcePathName, param.DestPathName);
            }
            return 0;
        }

        /// <summary>
        /// Rescales the source's _Pre.jpg into the destination's _Pre.jpg and writes a _Tmb.jpg
        /// thumbnail beside it. A missing source preview is not an error.
        /// </summary>
        private int GenPreviewIn(float ScaleX, float ScaleY, string strSourcePDF, string strDestPDF)
        {
            // The preview name is the PDF path up to its last dot, so a.pdf pairs with a_Pre.jpg.
            string strPreJPG = strSourcePDF.Substring(0, strSourcePDF.LastIndexOf('.')) + "_Pre.jpg";
            if (File.Exists(strPreJPG) == false)
            {
                return 0;
            }

            int idx = strDestPDF.LastIndexOf('.');
            string destPre = strDestPDF.Substring(0, idx) + "_Pre.jpg";
            string destThumb = strDestPDF.Substring(0, idx) + "_Tmb.jpg";

            using (Image img = Image.FromFile(strPreJPG.Replace('\\', '/')))
            {
                // The new size is truncated: a 1000 by 800 preview at 0.5 and 0.75 becomes 500 by
                // 600.
                int nw = (int)(img.Width * ScaleX);
                int nh = (int)(img.Height * ScaleY);
                Size size = new Size(nw, nh);

                Bitmap bit = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage(bit))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    // DrawImage then stretches the whole source over the full bitmap, so the blue
                    // fill is covered.
                    g.Clear(System.Drawing.Color.Blue);
                    g.DrawImage(img, new Rectangle(0, 0, bit.Width, bit.Height), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                    // Mode 1 uses the plain average of R, G and B for the preview.
                    if (param.Conv2Gray && BitmapColor2Gray(ref bit, 1) != 0)
                    {
                        bit.Dispose();
                        return 1;
                    }
                }
                //设置缩略图大小
                bit.Save(destPre.Replace('\\', '/'), ImageFormat.Jpeg);
                // The thumbnail is always 20 by 20 pixels, whatever the preview's aspect ratio.
                using (Image Thumbimage = bit.GetThumbnailImage(20, 20, null, IntPtr.Zero))
                {
                    Thumbimage.Save(destThumb.Replace('\\', '/'), ImageFormat.Jpeg);
                }
                bit.Dispose();
            }
            return 0;
        }
        /// <summary>
        /// 灰度转换
        /// </summary>
        /// <param name="bmp">位图</param>
        /// <param name="mode">0--加权平均 其他--算术平均</param>
        /// <returns></returns>
        private int BitmapColor2Gray(ref Bitmap bmp, int mode)
        {
            // A null bitmap counts as success and is left as it is.
            if (bmp == null)
            {
                return 0;
            }
            try
            {
                int nGray = 0;
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        System.Drawing.Color color = bmp.GetPixel(x, y);
                        if (mode == 0)
                        {
                            // Luma weights: pure red (255,0,0) gives (int)76.245 = 76.
                            nGray = (int)(color.B * 0.114f + color.G * 0.587f + color.R * 0.299f);
                        }
                        else
                        {
                            // Plain average: pure red (255,0,0) gives 85.
                            nGray = (int)((color.R + color.G + color.B) / 3f);
                        }
                        // FromArgb with three components gives an opaque color, so any
                        // transparency in the pixel is dropped.
                        bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(nGray, nGray, nGray));
                    }
                }
            }
            catch (Exception ex)
            {
                ReportMsg(ex.ToString(), MessageType.error);
                return 1;
            }
            return 0;
        }
    }
}
