/*
 * RIP consumer that renders one PDF page into a preview JPEG and reports the result. FillParam
 * reads the step's PreviewParam from the ancestor exec item and derives the JPEG path from the PDF
 * path. It then chooses between a plain preview generator and a separation generator by the page's
 * colorant count, while PreRip selects which PDFRIP module the rip loads. PostRip passes the JPEG
 * path to IOperNorm (null on failure), writes a 20x20 thumbnail on success, completes the item and
 * notifies MonitorPreview. PostRip and Broken read _param, which only FillParam sets, so FillParam
 * must have run on this instance first.
 */
using System;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.Brabetra.PDFPreview;
using Beldevo.PDF;
using Beldevo.Brabetra.JTP.Norm;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Resources;
namespace Beldevo.Brabetra.JTP.Norm
{
    internal class PreviewPart : IRipConsumer
    {
        #region IRipConsumer

        public bool Asynchronous
        {
            get { return false; }
        }

        /// <summary>
        /// Stays null until FillParam assigns it from the ancestor exec step.
        /// </summary>
        [NonSerialized]//因WorkItem的输入需要序列化
        PreviewParam _param;

        /// <summary>
        /// Preview JPEG path built by FillParam and later read by PostRip and CreateThumbnailFile;
        /// it is empty before FillParam runs.
        /// </summary>
        public String m_strJPGPath = "";

        public void Broken(RipHold rip, IWorkItem item, Exception e)
        {
            try
            {
                // A broken rip counts as result -1, so the item is still completed and the monitor
                // told; any exception on that path is swallowed.
                PostRip(rip, item, -1);
            }
            catch { }
        }

        public bool Consume(IResHold res, RipHold rip, IWorkItem item)
        {
            return false;//continue work default action
        }

        public void FillParam(RipHold rip, IWorkItem item, out RipItem param)
        {
            IDividedWorkItem wrap = (IDividedWorkItem)item;
            IExecItem ei = (IExecItem)wrap.Ancestor();
            _param = (PreviewParam)ei.Step.Parameter;
            PDFPage page = (PDFPage)item.Origin;//括扩前所处理的页

            // Default callback that ignores everything; GenCommJpg replaces it with CollectSpot.
            param.callBack = new FakeCallback();
            param.fontMap = null;
            param.flags = 0;
            param.abort = RipHelper.ChainAbort(item, rip.Rip);
            param.file = page.PDFPath;
            param.streamIn = null;
            param.pageBitmap = null;
            param.ticket = null;

            // 如果是分色，则使用分色方式生成
            string strJPGPath = page.PDFPath;
            // Strips the extension, so the PDF path must contain a '.', since Remove(-1) would
            // throw.
            int iPos = strJPGPath.LastIndexOf(".");
            strJPGPath = strJPGPath.Remove(iPos);
            int iPgNo = 1;
            // Example: for dir\a.pdf the JPEG is dir\a_Pre.jpg. When the file is a per-page file
            // with PageNo 3 it is dir\a_p0003_Pre.jpg, and 3 also becomes the page number put into
            // the ticket.
            if (page.FileType == PageFileType.PDFPageFile)
            {
                string strPgNo = string.Format("_p{0:D4}", page.PageNo);
                strJPGPath = strJPGPath + strPgNo;
                iPgNo = page.PageNo;
            }
            strJPGPath = strJPGPath + "_Pre.jpg";
            m_strJPGPath = strJPGPath;
            // No colorants means a plain composite preview; any colorant count selects the
            // separation generator, which needs the colorant names.
            if (page.ColorantNmber == 0)
            {
                param.ticket = GenComParam(iPgNo);
                GenCommJpg(rip, ref param, strJPGPath);
            }
            else
            {
                param.ticket = GenSepParam();
                GenSepJpg(rip, item, ref param, strJPGPath);
            }


            //包装预览图
            IOperNorm operNorm = _param.OperNorm;
            // Without an IOperNorm, the generator set above stays the page bitmap, unwrapped.
            if (operNorm == null)
            {
                return;
            }
            param.pageBitmap = operNorm.WrapBmpGen(page, rip.COMHost, param.pageBitmap);
        }

        public void PostRip(RipHold rip, IWorkItem item, int result)
        {
            IOperNorm operNorm = _param.OperNorm;
            PDFPage page = (PDFPage)item.Origin;//括扩前所处理的页
            // Only result 0 counts as success; -1 from Broken and every other non-zero code take
            // the failure branch.
            if (result == 0)
            {
                if (operNorm != null)
                {
                    operNorm.PostPreviewGen(page, m_strJPGPath);
                }

                // The thumbnail is written only after a successful preview, since it reads the
                // JPEG at m_strJPGPath.
                CreateThumbnailFile(20, 20);
            }
            else
            {
                if (operNorm != null)
                {
                    operNorm.PostPreviewGen(page, null);
                }

                _param.Oper.ReportOpInfo(Beldevo.Brabetra.JTP.Resource.JTP_Name, string.Format(Beldevo.Brabetra.JTP.Resource.Preview_Fail, page.PDFPath), 2);
                // Reloads the rip module after any failed page, before the item is completed.
                rip.Rip.Reload();
            }

            // Completion comes before ItemCompleted, which records the page in MonitorPreview's
            // map and may start a report pass for ordered pages.
            RipHelper.Complete(item, result);
            _param.Monitor.ItemCompleted(item);
        }

        public bool PreRip(RipHold rip, IWorkItem item)
        {//为了兼容新的PDF2IMG.dm需要在rip任务前进行切换
            IDividedWorkItem wrap = (IDividedWorkItem)item;
            PDFPage page = (PDFPage)item.Origin;
            // Opens the PDF through a COM page-info object only to read its encryption type, then
            // closes it.
            IDoPageInfo _pageInfo = (IDoPageInfo)COMActivator.HostCOM<DoPageInfoClass>(rip.COMHost);
            _pageInfo.Open(page.PDFPath);
            string encryptType  = _pageInfo.EncryptType();
            _pageInfo.Close();
            
            // The compare ignores case, so any casing of the marker selects the PEP module.
            if (string.Compare(encryptType, "fnrc_pep", true) == 0)//pep的数据，切换到fmodule的pdfrip，预览跟过版都需要切换
            {
                // 强制使用安装目录下的PepRip\bin\PDFRIP.dll 预览
                RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra");
                String strInstallDir = "";
                // A missing key leaves the install dir empty, giving a relative path that starts
                // with a backslash.
                if (reg != null)
                {
                    strInstallDir = (String)reg.GetValue("PrinterJtp_SetupDir", "");
                    reg.Close();
                }
                String strFile = strInstallDir + "\\" + "PepRip" + "\\bin\\" + "PDFRIP.dll";


                // Reloads only when the module name changes, so consecutive pages of the same kind
                // keep the loaded module.
                if (rip.Rip.ModuleName != strFile)
                {
                    rip.Rip.ModuleName = strFile;
                    rip.Rip.Reload();
                }
            }
            else
            {
                if (rip.Rip.ModuleName != "PDFRIP.dll")
                {
                    rip.Rip.ModuleName = "PDFRIP.dll";
                    rip.Rip.Reload();
                }
            }
            // Returns false once the item has been aborted.
            return !item.IsAbort();
        }

        #endregion

        #region private

        /// <summary>
        /// Forwards spot colour definitions from the rip to the plain preview generator; rotation
        /// is always 0 and messages are dropped.
        /// </summary>
        class CollectSpot : IRipCallback
        {
            IPrev _prev;
            public CollectSpot(IPrev prev)
            {
                _prev = prev;
            }

            #region IRipCallback 成员

            public int AutoRotate(float width, float height)
            {
                return 0;
            }

            public void DefineSpot(string spot, float c, float m, float y, float k)
            {
                _prev.DefineSpot(spot, c, m, y, k);
            }

            public void ReportMsg(uint code, string param)
            {
            }
            #endregion
        }

        /// <summary>
        /// Callback whose members do nothing; AutoRotate returns 0.
        /// </summary>
        private class FakeCallback : IRipCallback
        {
            #region IRipCallback 成员

            public int AutoRotate(float width, float height)
            {
                return 0;
            }

            public void DefineSpot(string spot, float c, float m, float y, float k)
            {
            }

            public void ReportMsg(uint code, string param)
            {
            }

            #endregion
        }

        string GenSepParam()
        {
            int zoom = _param.Zoom;
            // Rounds 144 scaled by the zoom percentage to the nearest integer: zoom 100 gives 144,
            // zoom 50 gives 72, and zoom 33 gives 47.52 + 0.5, truncated to 48.
            int nDGi = (int)(144.0f * (zoom / 100.0f) + 0.5f);//zoom*1.4f;

            // The value is passed as both format arguments of SepTicket.
            string ticket =
                string.Format(Beldevo.Brabetra.JTP.Resource.SepTicket
                    , nDGi
                    , nDGi);
            return ticket;
        }

        /// <summary>
        /// Computes the same rounded value as GenSepParam, followed by the page number twice, as
        /// the format arguments of ComTicket.
        /// </summary>
        string GenComParam(int pageNo)
        {
            int zoom = _param.Zoom;
            int nDGi = (int)(144.0f * (zoom / 100.0f) + 0.5f);//zoom*1.4f;

            //it's the so-called commpaper 
            string ticket =
                string.Format(Beldevo.Brabetra.JTP.Resource.ComTicket
                    , nDGi
                    , nDGi
                    , pageNo
                    , pageNo);
            return ticket;
        }

        static void GenSepJpg(RipHold rip, IWorkItem item, ref RipItem param, string strJPGPath)
        {
            IComHost host = rip.COMHost;
            Guid clsid = COMActivator.CoClassID(typeof(SepPrevClass));
            // Adopts the separation preview COM object from the rip's host and makes it the page
            // bitmap, named after the JPEG path.
            ISepPrev sepgen = (ISepPrev)host.AdoptCOM("SepPrev", clsid, 1);
            param.pageBitmap = sepgen;
            sepgen.SetSepPrevName(strJPGPath);
            PDFPage pageInfo = (PDFPage)item.Origin;
            int colornumbers = pageInfo.ColorantNmber;
            string[] colorants = pageInfo.GetSeparationName;
            // The array has a fixed 64 entries, so ColorantNmber must not exceed 64 and the
            // colorant name array must hold at least that many names.
            PANEINFO[] panes = new PANEINFO[64];
            bool spotcolorflag = false;
            // The first pass maps the four process colour names case-insensitively and stops at
            // the first other name, which flags a spot colour.
            for (int iPane = 0; iPane < colornumbers; iPane++)
            {
                panes[iPane].type = PANETYPE.PANE_PROCESSED;
                string strTmp = colorants[iPane].ToLower();
                if (strTmp == "cyan")
                {
                    panes[iPane].CMYKINFO = CMYKINFO.PANE_CYAN;
                }
                else if (strTmp == "magenta")
                {
                    panes[iPane].CMYKINFO = CMYKINFO.PANE_MAGENTA;
                }
                else if (strTmp == "yellow")
                {
                    panes[iPane].CMYKINFO = CMYKINFO.PANE_YELLOW;
                }
                else if (strTmp == "black")
                {
                    panes[iPane].CMYKINFO = CMYKINFO.PANE_BLACK;
                }
                else
                {
                    spotcolorflag = true;
                    break;
                }
            }
            // With a spot colour present, every pane is rebuilt. Example: Cyan, Gold, Black gives
            // pane 0 cyan, pane 1 spot with Gold's CMYK bytes and pane 2 black.
            if (spotcolorflag)
            {
                //使用pdf事先分析好的 分色数据

                byte[,] spotColorValues = pageInfo.SpotColorValues;
                string[] spotColorNames = pageInfo.SpotColorNames;
                for (int iPane = 0; iPane < colornumbers; iPane++)
                {
                    if (colorants[iPane].ToLower() == "cyan")
                    {
                        panes[iPane].type = PANETYPE.PANE_PROCESSED;
                        panes[iPane].CMYKINFO = CMYKINFO.PANE_CYAN;
                    }
                    else if (colorants[iPane].ToLower() == "magenta")
                    {
                        panes[iPane].type = PANETYPE.PANE_PROCESSED;
                        panes[iPane].CMYKINFO = CMYKINFO.PANE_MAGENTA;
                    }
                    else if (colorants[iPane].ToLower() == "yellow")
                    {
                        panes[iPane].type = PANETYPE.PANE_PROCESSED;
                        panes[iPane].CMYKINFO = CMYKINFO.PANE_YELLOW;
                    }
                    else if (colorants[iPane].ToLower() == "black")
                    {
                        panes[iPane].type = PANETYPE.PANE_PROCESSED;
                        panes[iPane].CMYKINFO = CMYKINFO.PANE_BLACK;
                    }
                    else   //spot 色 
                    {
                        panes[iPane].type = PANETYPE.PANE_SPOT;
                        // Spot names are matched exactly and case-sensitively against
                        // SpotColorNames; an unmatched name leaves that pane's SpotColor at its
                        // initial value.
                        for (int iPos = 0; iPos < pageInfo.SpotColorNmber; iPos++)
                        {
                            if (spotColorNames[iPos] == colorants[iPane])
                            {
                                panes[iPane].SpotColor.c = spotColorValues[iPos, 0];
                                panes[iPane].SpotColor.m = spotColorValues[iPos, 1];
                                panes[iPane].SpotColor.y = spotColorValues[iPos, 2];
                                panes[iPane].SpotColor.k = spotColorValues[iPos, 3];
                                break;
                            }
                        }

                    }
                }
            }
            // Only the first colornumbers panes are meaningful, so that count is passed along with
            // the array.
            sepgen.SetPDFInfo(panes, colornumbers);

        }

        static void GenCommJpg(RipHold rip, ref RipItem param, string strJPGPath)
        {
            IComHost host = rip.COMHost;
            Guid clsid = COMActivator.CoClassID(typeof(PrevClass));
            IPrev prevgen = (IPrev)host.AdoptCOM("prev", clsid, 1);
            param.pageBitmap = prevgen;
            // Replacing the no-op callback lets spot definitions reported by the rip reach this
            // generator.
            param.callBack = new CollectSpot(prevgen);
            prevgen.SetPrevName(strJPGPath);
        }
        #endregion

        #region Thumbnail Callback method

        /// <summary>
        /// set thumbnail callback method , now it has been aborted
        /// </summary>
        /// <returns></returns>
        public bool ThumbnailCallback()
        {
            return false;
        }
        #endregion

        #region 增加生成缩略图功能 出错暂时没有影响原来的1_Pre.jpg

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="nThumWidth"></param>
        /// <param name="nThumHeigh"></param>
        private void CreateThumbnailFile(int nThumWidth, int nThumHeigh)
        {
            // Stretches the whole preview into the given box on white with bicubic interpolation,
            // so the aspect ratio is not kept.
            if (m_strJPGPath.Length > 0 && m_strJPGPath.LastIndexOf(".jpg") >= 0)
            {
                using (Image image = Image.FromFile(m_strJPGPath))
                {
                    using (Bitmap bmp = new Bitmap(nThumWidth, nThumHeigh))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            System.Drawing.Color color = System.Drawing.Color.FromName("White");
                            g.Clear(color);
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            g.DrawImage(image, new Rectangle(0, 0, nThumWidth, nThumHeigh), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                            string thumbnailFileName = m_strJPGPath;
                            // Cuts at the last '_', so dir\a_p0003_Pre.jpg becomes
                            // dir\a_p0003_Tmb.jpg.
                            int iPos = thumbnailFileName.LastIndexOf("_");
                            thumbnailFileName = thumbnailFileName.Remove(iPos);
                            thumbnailFileName = thumbnailFileName + "_Tmb.jpg";
                            bmp.Save(thumbnailFileName, ImageFormat.Jpeg);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
