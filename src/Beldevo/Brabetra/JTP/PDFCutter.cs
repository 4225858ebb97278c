/*
 * Crops PDF pages and raster images, and makes small JPEG thumbnails of the cropped images.
 * ClipPDF copies each requested page from the source PDF into a new file through a COM merging
 * object. Before copying, it shrinks the page's crop box by margins that NormalizeMarginBox has
 * first reordered to match the page rotation. ClipJpg crops or white-pads each image, saves the
 * result as PNG, then passes that file to CreateTmbFile. ExtMain registers one instance under
 * IClip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.PDF;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;



namespace Beldevo.Brabetra.JTP
{
    [BrabetraExtension]
    class PDFCutter : IClip
    {

        /// <summary>
        /// Returns No_Permission on NotSupportedException, Clip_PDF_Failed after deleting the
        /// output on any other exception, including one thrown by Close, and Clip_Success
        /// otherwise.
        /// </summary>
        public ClipStatus ClipPDF(IComHost host, PDFClipParams param)
        {
            // Passed by ref to GetRotate for every page, so each page's margins are normalized
            // with whatever value that call leaves here.
            int Rotate = 0;
            IPDFOpen openProv = ExtPoint.Services.Find<IPDFOpen>();
            IPDFMerging merging = (IPDFMerging)host.HostCOM<PDFMergingClass>();
            float[] cropBox;
            IMergedPage page;
            float[] newBox;

            try
            {
                openProv.Cryptor(host, param.SrcPDFFile)(merging);
                merging.Create(param.DesPDFFile);
                try
                {
                    foreach (PageClipInfo pageclip in param.PagesInfo)
                    {
                        cropBox = new float[4];
                        page = merging.AppendPage2(param.SrcPDFFile, pageclip.PageNo);
                        // Pages for which AppendPage2 returns null are skipped without error, so
                        // the output can hold fewer pages than PagesInfo lists.
                        if (page != null)
                        {
                            page.GetCropBox(cropBox);
                            page.GetRotate(ref Rotate);

                            newBox = NormalizeMarginBox(pageclip.ClipMarginBox, Rotate);

                            // Margins are added to the crop box's first two entries and subtracted
                            // from its last two, unscaled; cropBox [0,0,612,792] with newBox
                            // [10,20,30,40] gives [10,20,582,752].
                            page.SetBox(new float[] { cropBox[0] + newBox[0],
                                                      cropBox[1] + newBox[1],
                                                      cropBox[2] - newBox[2],
                                                      cropBox[3] - newBox[3] });
                            page.SetRotate(Rotate);

                            merging.FinishAppend(ref page);
                        }
                    }
                }
                finally
                {
                    // Close runs even when a page fails, and an exception from it still reaches
                    // the handlers below.
                    merging.Close();
                }
            }
            catch(NotSupportedException)
            {
                // Unlike other failures, the destination file is left in place here.
                return ClipStatus.No_Permission;
            }            
            catch
            {
                // Errors from deleting the partial output are swallowed so the failure status is
                // still returned.
                try
                {
                    File.Delete(param.DesPDFFile);
                }
                catch
                {
                }
                return ClipStatus.Clip_PDF_Failed;
            }
            return ClipStatus.Clip_Success;
        }

        public ClipStatus ClipJpg(IEnumerable<JpgClipParams> param)
        {
            int left, right, top, bottom;
            try
            {
                foreach (var jpg in param)
                {
                    // Index 1 is read as top and index 3 as bottom; Floor turns -2.5 into -3, so a
                    // negative margin grows by up to one pixel.
                    left=(int)Math.Floor(jpg.MarginBox[0]);
                    bottom=(int)Math.Floor(jpg.MarginBox[3]);
                    top=(int)Math.Floor(jpg.MarginBox[1]);
                    right=(int)Math.Floor(jpg.MarginBox[2]);

                    using (Bitmap image = new Bitmap(jpg.SrcJpgFile.Replace('\\', '/')))
                    {
                        Bitmap bi = null;
                        try
                        {
                            // A 100×80 image with MarginBox [10,5,20,15] gives left 10, top 5,
                            // right 20, bottom 15, so a 70×60 result.
                            int nWidth = image.Width - left - right;
                            int nHeight = image.Height - top - bottom;
                            // Any negative margin enlarges the output, so pixels are copied one at
                            // a time: positions inside the tested range take the source pixel at
                            // (j + left, i + bottom), and the rest are painted white.
                            if (jpg.MarginBox.Any(o => (float)o < 0))
                            {
                                
                                bi = new Bitmap(nWidth, nHeight);

                                for (int i = 0; i < nHeight; i++)
                                    for (int j = 0; j < nWidth; j++)
                                    {
                                        if (i >= (-bottom) && i <= (nHeight + top-2) && j >= (-left) && j <= (nWidth + right-2))
                                        {
                                            bi.SetPixel(j, i, image.GetPixel(j + left, i + bottom));
                                        }
                                        else
                                        {
                                            bi.SetPixel(j, i, System.Drawing.Color.White);
                                        }
                                    }
                            }
                            else
                            {
                                // With no negative margin this is a plain crop whose top edge sits
                                // bottom rows down; for the example above, Rectangle(10, 15, 70,
                                // 60).
                                bi = image.Clone(new Rectangle(left, bottom, nWidth, nHeight), System.Drawing.Imaging.PixelFormat.Undefined);
                            }

                            // Written as PNG whatever extension DesJpgFile has.
                            bi.Save(jpg.DesJpgFile.Replace('\\', '/'), ImageFormat.Png);
                        }
                        finally
                        {
                            if (bi != null)
                            {
                                bi.Dispose();
                            }
                        }                        
                    }

                    // Runs after the cropped file is saved and its bitmap disposed, because it
                    // loads that file back from disk.
                    CreateTmbFile(jpg.DesJpgFile, 20, 20);
                }
            }
            catch
            {
                return ClipStatus.Clip_Thumbnail_Failed;
            }
            return ClipStatus.Clip_Success;
        }

        //生成缩略图像
        private void CreateTmbFile(string SrcJpgFile,int nThumWidth,int nThumHeigh)
        {
            // Stretches the whole image onto a white nThumWidth×nThumHeigh canvas without keeping
            // its aspect ratio, then saves it as JPEG.
            using (Image bitmap0 = Image.FromFile(SrcJpgFile.Replace('\\', '/')))
            {
                using (Bitmap bitmap = new Bitmap(nThumWidth, nThumHeigh))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        System.Drawing.Color colorFromName = System.Drawing.Color.FromName("White");
                        graphics.Clear(colorFromName);

                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(bitmap0, new Rectangle(0, 0, nThumWidth, nThumHeigh), new Rectangle(0, 0, bitmap0.Width, bitmap0.Height), GraphicsUnit.Pixel);
                        string str = SrcJpgFile;
                        // The thumbnail name drops everything from the last underscore on, so
                        // "out\page_1.png" becomes "out\page_Tmb.jpg". With no underscore,
                        // LastIndexOf gives -1 and Remove throws, which ClipJpg reports as
                        // Clip_Thumbnail_Failed.
                        int num = str.LastIndexOf("_");
                        str = str.Remove(num);
                        str = str + "_Tmb.jpg";
                        bitmap.Save(str.Replace('\\', '/'), ImageFormat.Jpeg);

                    }
                }
            }
        }

        
        //rotate规格化裁剪框
        private float[] NormalizeMarginBox(float[] MarginBox, int Rotate) //MarginBox比例化1 左下右上
        {
            float[] marginbox = new float[4];
            // Integer division maps 0–89 to case 0, 90–179 to case 1, and so on; 360 or more and
            // -90 or less fall to the default, which keeps the order. Each quarter turn shifts the
            // four margins one place right, wrapping around: for 90, [a,b,c,d] becomes [d,a,b,c].
            switch (Rotate / 90)
            {
                case 0:
                    marginbox[0] = MarginBox[0];
                    marginbox[1] = MarginBox[1];
                    marginbox[2] = MarginBox[2];
                    marginbox[3] = MarginBox[3];
                    break;
                case 1:
                    marginbox[0] = MarginBox[3];
                    marginbox[1] = MarginBox[0];
                    marginbox[2] = MarginBox[1];
                    marginbox[3] = MarginBox[2];
                    break;
                case 2:
                    marginbox[0] = MarginBox[2];
                    marginbox[1] = MarginBox[3];
                    marginbox[2] = MarginBox[0];
                    marginbox[3] = MarginBox[1];
                    break;
                case 3:
                    marginbox[0] = MarginBox[1];
                    marginbox[1] = MarginBox[2];
                    marginbox[2] = MarginBox[3];
                    marginbox[3] = MarginBox[0];
                    break;
                default:
                    marginbox[0] = MarginBox[0];
                    marginbox[1] = MarginBox[1];
                    marginbox[2] = MarginBox[2];
                    marginbox[3] = MarginBox[3];
                    break;
            }
            return marginbox;
        }



        /// <summary>
        /// Adds one new PDFCutter to hub under the IClip key.
        /// </summary>
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IClip>(new PDFCutter());
        }
    }
}
