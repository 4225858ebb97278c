/*
 * Runs one PDL file through a COM-hosted PDF generator for a divided work item and turns the
 * generator's per-page callbacks into PDFPage entries for a document adapter and a page builder.
 * Consume loads the crypter and page-info objects and checks permission; if the check throws, it
 * runs PreNorm, FillParam, reports, runs PostNorm and rejects the item itself. PreNorm creates
 * _doc, and FillParam rewrites the job ticket and picks a callback: this object writes one file
 * per page, while the nested MultiPDFCB collects pages into one file that is handled at job end.
 * Each page is adjusted for spot colours and crop box, may get the kernel version embedded, and is
 * registered with OperNorm, _doc and _build. PostNorm closes the adapter, the builder and the
 * progress meter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.PDFColor;
using Beldevo.Utils;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Workflow.Resource;
using Beldevo.PDF.Creator;
using Beldevo.Text;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// 预归一单个PDL，生成协议文件
    /// </summary>
    internal class NormPDL : INormConsumer, IPDFCreatorCallback
    {
        #region m_build.Initiate
        /// <summary>
        /// Gets Initiate with the origin in FillParam, Ready for each page, and Complete in
        /// PostNorm.
        /// </summary>
        private IDocBuilder _build;
        /// <summary>
        /// Created by PreNorm; most per-page paths use its Count as the id of the next page, so ids
        /// follow the order of arrival.
        /// </summary>
        private IDocAdapter2 _doc;
        public string _pdlPath;
        public string _pdfPath;
        /// <summary>
        /// When the output is not replaced, the generator writes to a GUID-named file in the target
        /// folder; ReportRunningInfo maps this path back to _pdfPath in messages.
        /// </summary>
        public string _fakePath;
        public bool _bReplace;  //true：覆盖原文件；false：不覆盖原文件
        /// <summary>
        /// Overwritten from ticket key 2/EMK by ParseEmbedKernelParam before each embed.
        /// </summary>
        public bool embedKernelInfo = true;

        public uint _dongleID;

        public INIFileAccessor m_ini;  //进程票

        public bool checkKernelInfo = false;  //是否检查内核版本
        /// <summary>
        /// Page file paths held back in NewPage break mode; ClipPages turns them into clipped pages
        /// at job end.
        /// </summary>
        private List<string> pages = new List<string>();
        #endregion

        /// <summary>
        /// Updated by reference inside the embed helper and then copied onto each page's PDFVesion.
        /// </summary>
        public int _version;

        #region m_doc.initial & Norm Consumer被调起来时的动作
        [NonSerialized]
        private IPDFColorFace _PDFColorFace = null;
        [NonSerialized]
        private ICrypterObj _Crypt = null;
        [NonSerialized]
        private IDoPageInfo _PageInfo = null;

        /// <summary>
        /// Progress meter id allocated in FillParam and released in PostNorm.
        /// </summary>
        [NonSerialized]
        private int _nID;
        [NonSerialized]
        private NormParam _param = null;
        [NonSerialized]
        private DocOrigin _origin = null;

        public NormHold m_NormHold;
        public IPDFMerging m_PDFMerge;
        private List<PDFPage> m_listPDFPages;
        #endregion

        #region m_build.Initiate
        /// <summary>
        /// 构造NormPDL
        /// </summary>
        /// <param name="build">页面序列</param>
        public NormPDL(IDocBuilder build)
        {
            _build = build;
            m_listPDFPages = new List<PDFPage>();
        }
        #endregion

        #region m_norm.Broken PreNorm PostNorm
        /// <summary>
        /// 监控进程工作项执行情况
        /// </summary>
        /// <param name="item">工作项</param>
        /// <param name="norm">Norm功能容器</param>
        private void ChainAbort(IWorkItem item, NormHold norm)
        {
            // The face is read once here, so the handler cancels the generator of this norm
            // container.
            IPDFCreatorFace face = norm.Norm.COM_NormFace;

            // On a status change to abort, the generator is asked to cancel; any exception from
            // Cancel is ignored so the event handler does not throw.
            item.StatusChanged += delegate(IWorkItem src, ItemStatusChangedArgs e)
            {
                if (WorkItem.IsAbort(e.Changed))
                {
                    try
                    {
                        face.Cancel();
                    }
                    catch
                    {
                    }
                }
            };

            IComHostRun host = (IComHostRun)norm.ComHost;

            // Fallback for the abort timer: the COM host is force-exited with code 2 and a timeout
            // is reported at level 2.
            WorkItem.ChainAbortTimer(item,
                delegate(object state)
                {
                    //failback
                    try
                    {
                        host.ForceExit(2);
                    }
                    catch
                    {
                    }
                    ReportRunningInfo(string.Format(Resource.Abort_Timeout, _pdlPath), 2);
                },
                5513);
        }
        #endregion

        #region EmbedKernelInfo & Embed Spot Color Into Separated PDF

        #region Multi 
        /// <summary>
        /// Called by MultiPDFCB at job end with the pages it collected. On success it moves the
        /// temp file to the final path when not replacing, embeds the kernel version, then takes
        /// one of three paths: split into separated files when any page has colorants, auto-clip
        /// into several pages in NewPage mode, or register every page against the combined file.
        /// ReportJobEnd closes it with the page count.
        /// </summary>
        public void ReportJobEndForMultiPDF(int result, string strFinalPath, List<PDFPage> listPDFPages, String listLackFonts)
        {
            // Defaults to the collected page count; the NewPage branch replaces it with the page
            // total of the clipped file.
            int count = listPDFPages.Count;
            if (result == 0)
            {
                if (!_bReplace)
                {
                    // strFinalPath was chosen by GenMultiPDFPath as a name that did not exist when
                    // the callback was built.
                    File.Move(_fakePath, strFinalPath);
                }

                EmbedKernelInfoForMultiPDF(strFinalPath);

                bool bHasColorant = false;
                if (listPDFPages.Count > 0)
                {
                    // Stamps every page with the version returned by the embed step.
                    for (int i = 0; i < listPDFPages.Count; i++)
                    {
                        listPDFPages[i].PDFVesion = _version;
                    }
                    for (int i = 0; i < listPDFPages.Count; i++)
                    {
                        // One page with colorants is enough to send the whole document down the
                        // split path.
                        if (listPDFPages[i].ColorantNmber > 0)
                        {
                            bHasColorant = true;
                            break;
                        }
                    }
                }

                if (bHasColorant)  //分色页
                {
                    //分色页只能转单页
                    if (listPDFPages.Count > 1)
                    {
                        // Several pages with colorants only raise a level-1 note; splitting still
                        // goes ahead.
                        ReportRunningInfo(Resource.No_PrePDF, 1);
                    }
                    result = DealWithMultiPrePDF(strFinalPath, listPDFPages);
                }
                else
                {
                    // Section 2 key ES selects the break type; int.Parse throws if the key is
                    // missing or not a number.
                    if (int.Parse(m_ini["2", "ES"]) == (int)BreakType.NewPage)  //分出多页
                    {
                        ClipType clipMode = (ClipType)int.Parse(m_ini["2", "BM"]);
                        float clipBoundary;
                        // MB is parsed with invariant culture; if it fails, clipBoundary stays 0.
                        float.TryParse(m_ini["2", "MB"], NumberStyles.Any, CultureInfo.InvariantCulture, out clipBoundary);

                        IPDFOpen open = ExtPoint.Services.Find<IPDFOpen>();
                        // Cryptor returns a delegate that is applied to m_PDFMerge for the final
                        // file before clipping.
                        open.Cryptor(m_NormHold.ComHost, strFinalPath)(m_PDFMerge);

                        // A failed clip reports at level 2, calls ReportJobEnd with 2 and returns,
                        // so the ReportJobEnd at the end of this method is skipped.
                        if (!ClipPdfHelper.AutoClipPDFToMulti(_PageInfo, m_PDFMerge, strFinalPath, clipMode, clipBoundary))//分出多页
                        {
                            string message = string.Format("{0} {1}", strFinalPath, Resource.Clip_Fail);
                            ReportRunningInfo(message, 2);
                            ReportJobEnd(2, 0, "");
                            return;
                        }

                        // The clipped file is reopened only to count its pages and read their
                        // info; page number and sep number are both the 1-based page index.
                        _PageInfo.Open(strFinalPath);
                        int iPageNums = _PageInfo.GetTotalPages();
                        for (int ii = 0; ii < iPageNums; ii++)
                        {
                            IPageInfoObj infoobj = _PageInfo.GetPageInfo(ii + 1);
                            FinishAPage(_pdlPath, strFinalPath, ii + 1, ii + 1, PageFileType.UnitePDF, infoobj);
                        }
                        _PageInfo.Close();
                        count = iPageNums;
                    }
                    else
                    {
                        // Every page lives in the same combined file, so each gets that file's
                        // size, cast to int.
                        FileInfo fileInfo = new FileInfo(strFinalPath);
                        int fileSize = (int)fileInfo.Length;
                        for (int i = 0; i < listPDFPages.Count; i++)
                        {
                            listPDFPages[i].FileSize = fileSize;

                            #region
                            AdjustPage(listPDFPages[i]);
                            #endregion

                            // Here the id is the list index, so pages of the combined file get ids
                            // 0 to n-1 in generator order.
                            _param.OperNorm.PageGen(i, listPDFPages[i]);

                            _doc.Ready(i, listPDFPages[i]);

                            _build.Ready(i, listPDFPages[i]);
                        }
                    }
                }
            }

            ReportJobEnd(result, count, listLackFonts);
        }



        #region IPDFCreator_EmbedKernelInfo
        /// <summary>
        /// Registers one page of a united PDF; the id is _doc.Count at call time, and the version
        /// is set before _doc.Ready so the adapter sees it.
        /// </summary>
        public void FinishAPage(string pdlPath, string pdfPath, int pageNumber, int sepNO, PageFileType fileType, IPageInfoObj pageinfo)
        {
            PDFPage pagePDF = new PDFPage(pdlPath, pdfPath, pageNumber, sepNO, fileType, pageinfo);
            int id = _doc.Count;

            _param.OperNorm.PageGen(id, pagePDF);

            pagePDF.PDFVesion = _version;
            _doc.Ready(id, pagePDF);

            _build.Ready(id, pagePDF);
        }

        private void EmbedKernelInfoForMultiPDF(string strFinalPath)
        {
            // Nothing is embedded or reported when the file is absent; EMK and CHK are read first
            // because EmbedPdfVersion uses embedKernelInfo.
            if (File.Exists(strFinalPath))
            {
                this.ParseEmbedKernelParam();
                int Rst = this.EmbedPdfVersion(strFinalPath, ref this._version);
                this.ReportEmbedKernelMsg(strFinalPath, Rst);
            }
        }

        /// <summary>
        /// Splits the combined file into one file per produced page, deletes the combined file,
        /// retargets the PDFPage entries to the new files and registers them. Returns -1 if the
        /// file cannot be opened or the permission check throws, otherwise 0.
        /// </summary>
        public int DealWithMultiPrePDF(string strFinalPath, List<PDFPage> listPDFPages)
        {
            // The crypter is registered with the page-info object before the file is opened.
            _Crypt.RegBrabetra_RC4(_PageInfo);

            try
            {
                _PageInfo.Open(strFinalPath);
            }
            catch
            {
                // If the combined output cannot be opened it is deleted.
                File.Delete(strFinalPath);
                return -1;
            }

            int blocked = 0;
            string message;
            try { _PageInfo.CheckPermission(ref blocked); }
            catch                               //说明改pdf密级比较高，设为不可写
            {
                _PageInfo.Close();
                message = string.Format("{0} {1}", strFinalPath, Resource.No_Permission);
                ReportRunningInfo(message, 2);
                ReportJobEnd(2, 0, "");
                return -1;
            }

            int iPageNums = _PageInfo.GetTotalPages();

            // 1-based number of the next separated file; it advances only when DispartPages
            // reports output, so file numbers stay without gaps.
            int count = 1;  //文档Page数

            int n = 0;
            string strSepPath = string.Empty;

            //Rect PDF
            float[] dRect = new float[4];   //rSize
            for (int i = 0; i < 4; i++)
            {
                dRect[i] = 0;
            }
            for (int i = 0; i < iPageNums; i++)
            {
                // A zero rectangle is passed as bleed for each page before that page is split off.
                _PageInfo.SetBleedAndRotate(i + 1, dRect, 1, 0, 0);
                strSepPath = string.Format("_p{0:D4}.pdf", count);
                // Example: out\a.pdf with count 3 gives out\a_p0003.pdf.
                strSepPath = strFinalPath.Substring(0, strFinalPath.LastIndexOf('.')) + strSepPath;

                if (_bReplace == false)
                {
                    int nVersionCount = 0;
                    string strTmpPath = strSepPath.Substring(0, strSepPath.LastIndexOf('.'));
                    // Without replace, _V01, _V02 and so on are appended until the name is free,
                    // e.g. a_p0001.pdf taken gives a_p0001_V01.pdf.
                    while (File.Exists(strSepPath))
                    {
                        nVersionCount++;
                        strSepPath = string.Format("{0}_V{1:D2}.pdf", strTmpPath, nVersionCount);
                    }
                }

                _PageInfo.DispartPages(strSepPath, i + 1, ref n);  //get page count
                if (n != 0)
                {
                    // The entry at position count-1 is moved to its own file, where it becomes
                    // page 1 with sep number count.
                    PDFPage page = listPDFPages[count - 1];
                    page.FileType = PageFileType.SeparatedPDF;
                    page.PDFPath = strSepPath;
                    page.PageNo = 1;
                    page.SepNo = count;

                    count++;
                }
            }

            _PageInfo.Close();

            // After the split only the separated files remain, and every entry points to one of
            // them.
            File.Delete(strFinalPath);

            for (int i = 0; i < listPDFPages.Count; i++)
            {
                // Sizes are now read per separated file, not from the combined file.
                FileInfo fileInfo = new FileInfo(listPDFPages[i].PDFPath);
                listPDFPages[i].FileSize = (int)fileInfo.Length;

                #region
                AdjustPage(listPDFPages[i]);
                #endregion

                _param.OperNorm.PageGen(i, listPDFPages[i]);

                _doc.Ready(i, listPDFPages[i]);

                _build.Ready(i, listPDFPages[i]);
            }
            return 0;
        }
        
        #endregion       
        #endregion

        #endregion

        #region m_normPDL
        /// <summary>
        /// 节点容错处理。退回入口，流程终止处理
        /// </summary>
        /// <param name="norm">功能容器</param>
        /// <param name="item">处理的工作项</param>
        /// <param name="e">容错发生的异常</param>
        public void Broken(NormHold norm, IWorkItem item, Exception e)
        {
            // Closes the work with result -1, which also reports a generator failure in PostNorm.
            ReportRunningInfo(Resource.Internal_Error, 2);

            //软件或远程原因造成的故障闭合
            PostNorm(norm, item, -1);
        }
        /// <summary>
        /// 进程接收pdl文件、调用归一化并处理结果的执行体
        /// </summary>
        /// <param name="res">资源</param>
        /// <param name="norm">功能容器</param>
        /// <param name="item">处理的工作项，原始文件保存在这里</param>
        /// <returns></returns>
        public bool Consume(IResHold res, NormHold norm, IWorkItem item)
        {
            // The item must be a divided work item whose ancestor is an exec item carrying a
            // NormParam.
            IDividedWorkItem div = (IDividedWorkItem)item;

            IExecItem ieh = (IExecItem)div.Ancestor();
            _param = (NormParam)ieh.Step.Parameter;
            //获取进程票参数，包括脚本、命令模式等
            m_ini = new INIFileAccessor(_param.Ticket);

            _dongleID = _param.m_nDongleID;   //获取dongleID
            // Must run before _Crypt and _PageInfo are used below.
            Load(norm.ComHost);   //Load _Crypt, _PageInfo

            m_NormHold = norm;

            #region
            // The merge object is hosted in the same COM host as the generator.
            m_PDFMerge = (IPDFMerging)COMActivator.HostCOM<PDFMergingClass>(m_NormHold.ComHost);
            #endregion

            #region
            try
            {
                // If this throws, the item is handled here: PreNorm and FillParam set up the state
                // that ReportJobEnd and PostNorm need, the item completes as Rejected and true is
                // returned; false is returned when the call succeeds.
                _Crypt.PreNormByType(5);
            }
            catch
            {
                //出补偿
                PreNorm(norm, item);

                //非法调用
                NormItem pdf_Param;
                FillParam(norm, item, out pdf_Param);

                ReportRunningInfo(Resource.Support_Normal, 2);
                ReportJobEnd(2, 0, "");

                PostNorm(norm, item, -1);

                res.Release();
                item.Complete(ItemStatus.Rejected);
                return true;
            }
            #endregion

            return false;
        }
        #endregion

        #region M_callback
            #region
            #region
            public void FillParam(NormHold norm, IWorkItem item, out NormItem param)
            {
                // A fresh accessor over the ticket; its edits go out through param.param.
                INIFileAccessor iniAcc = new INIFileAccessor(_param.Ticket);

                // 获取原始PDL文件路径、目标PDF文件路径
                _pdlPath=((PdlFile)item.Origin).PathName;
                // _pdlPath has to be set before the paths below and the messages are built from
                // it.
                _pdfPath = BasicNormJobTicket.GenPDFPath(_pdlPath, _param.Oper);

                // 计划作业单预处理
                _param.OperNorm.PreProcess(item);

                // 路径文件夹保护
                iniAcc["3", "FSP"] = BasicNormJobTicket.ValidName(BasicNormJobTicket.GenImagePath(iniAcc["3", "FSP"], _pdlPath));
                iniAcc["2", "UFP"] = BasicNormJobTicket.ValidName(iniAcc["2", "UFP"]);

                // 设置PDF文件覆盖方式
                if (string.Compare(iniAcc["7", "DSF"], "Replace", true) == 0)
                {
                    iniAcc["0", "OFN"] = _pdfPath;
                    _bReplace = true;
                }
                else
                {
                    // The temp name is the target's folder up to the last backslash plus a GUID;
                    // with no backslash, nPos+1 is 0 and the name has no folder.
                    int nPos = _pdfPath.LastIndexOf('\\');
                    string strPath = _pdfPath.Substring(0, nPos + 1);
                    _fakePath = string.Format("{0}{1}.pdf", strPath, System.Guid.NewGuid().ToString());
                    iniAcc["0", "OFN"] = _fakePath;

                    _bReplace = false;
                }

                // 其它进程参数
                iniAcc["0", "IFN"] = _pdlPath;

                // FP 0 gives one combined PDF through MultiPDFCB; any other value makes this
                // object the callback, writing one file per page.
                if (int.Parse(iniAcc["7", "FP"])==0)
                {
                    //当多页时处理方式
                    param.callBack = new MultiPDFCB(this);
                }
                else
                {
                    param.callBack = this;
                }

                param.param = iniAcc.ToString();

                // 添加进度条
                _nID = _param.Meter.AllocID();

                // _doc must already exist from PreNorm, since the origin links it to the item.
                _origin = new DocOrigin(_doc, item);
                _origin.DocType = typeof(PDFPage);
                _origin.DataPath = string.Empty;

                _build.Initiate(_origin);

                // An item aborted before setup throws here, so Consume or Broken handles it.
                if (WorkItem.IsAbort(item))
                {
                    throw new Exception("Aborted");
                }
                ChainAbort(item, norm);

                // FZTO is in minutes; a value that does not parse, or zero, means no timer.
                // Example: 1.5 gives 1.5*60*1000 = 90000 ms.
                float fTimeOut = 0f;
                if (!float.TryParse(iniAcc["7", "FZTO"], out fTimeOut)) return;
                if (fTimeOut >= -float.Epsilon && fTimeOut <= float.Epsilon)
                {
                    return;
                }

                // On timeout the item is aborted, which also fires the cancel handler from
                // ChainAbort, and a level-2 message is reported.
                WorkItem.ChainTimerOut(item,
                    delegate(Object state)
                    {
                        IWorkItem workItem = (IWorkItem)state;
                        workItem.Abort();
                        ReportRunningInfo(string.Format(Resource.Time_Out, _pdlPath), 2);
                    },
                    (int)(fTimeOut * 60 * 1000));
            }
        #endregion

            #region
            public void PostNorm(NormHold norm, IWorkItem item, int result)
            {
                // A missing-output warning is raised for every input except .tif and .tiff when no
                // page was registered.
                string strPostfix = Path.GetExtension(((PdlFile)item.Origin).PathName);
                if (String.Compare(strPostfix, ".tiff", true) != 0 &&
                    String.Compare(strPostfix, ".tif", true) != 0)
                {
                    if (_doc.Count == 0)
                    {
                        ReportRunningInfo(string.Format(Resource.No_Output, _pdlPath), 1);
                    }
                }

                if (result != 0)
                {
                    ReportRunningInfo(string.Format(Resource.Generator_Fail, _pdlPath), 2);
                }

                // The adapter is completed first, then the builder, then the item, and last the
                // progress id is released.
                _doc.Complete();

                _build.Complete(_origin);

                NormHelper.Complete(item, result);

                _param.Meter.FinishID(_nID);
            }
        #endregion

            #region
            public bool PreNorm(NormHold norm, IWorkItem item)
            {
                // Sets _param in its own right, so it can run before Consume has stored it.
                IDividedWorkItem div = (IDividedWorkItem)item;
                IExecItem ieh = (IExecItem)div.Ancestor();
                _param = (NormParam)ieh.Step.Parameter;

                //创建File DocAdapter
                _doc = DefaultDocAdapter.Activate(string.Empty);

                IMultiProduct<ExecProduct> product = (IMultiProduct<ExecProduct>)ExecHelper.Product(ieh);

                // ExecProduct is a value type filled field by field; the adapter is stored as the
                // product at this item's divide index.
                ExecProduct execProduct;
                execProduct.Product = _doc;
                execProduct.Log = null;
                product[(int)div.DivideIndex] = execProduct;

                return true;
            }
        #endregion

            #region
            /// <summary>
            /// Per-page callback in one-file-per-page mode. GenPDFPath also moves the temp-named
            /// page file to its final name when not replacing; in NewPage mode the path is only
            /// stored, and registration waits for ClipPages.
            /// </summary>
            public void FinishAPage(int pageNumber, string parameter)
            {
                string path = GenPDFPath(pageNumber);

                if (int.Parse(m_ini["2", "ES"]) == (int)BreakType.NewPage)  //分出多页
                {
                    pages.Add(path);
                    return;
                }

                // Each page is page 1 of its own file, with the generator's page number as its sep
                // number.
                PDFPage pagePDF = new PDFPage(_pdlPath, path, parameter, 1, pageNumber, PageFileType.SeparatedPDF);

                #region
                AdjustPage(pagePDF);
                EmbedKernelInfoForSinglePDF(pagePDF);
                #endregion

                int id = _doc.Count;
                _param.OperNorm.PageGen(id, pagePDF);

                _doc.Ready(id, pagePDF);
                _build.Ready(id, pagePDF);
            }
            
            /// <summary>
            /// Run from ReportJobEnd on success in NewPage mode with FP non-zero. Stored files are
            /// first renamed to temp names so the clipper can write final names made by GenPDFPath;
            /// each output file is then opened for its first page's info and registered.
            /// </summary>
            private void ClipPages()
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    string temp = ClipPdfHelper.GenarateTempFileName(pages[i]);
                    File.Move(pages[i], temp);
                    pages[i] = temp;
                }

                ClipType clipMode = (ClipType)int.Parse(m_ini["2", "BM"]);
                float clipBoundary;
                float.TryParse(m_ini["2", "MB"], NumberStyles.Any, CultureInfo.InvariantCulture, out clipBoundary);

                IPDFOpen _open = ExtPoint.Services.Find<IPDFOpen>();
                // Reads pages[0], so at least one stored page is expected.
                _open.Cryptor(m_NormHold.ComHost, pages[0])(m_PDFMerge);

                ClipPdfHelper.AutoClipPDFToSingle(_PageInfo, m_PDFMerge, pages, clipMode, clipBoundary, GenPDFPath,
                    (destFile, destPageNo) =>
                    {
                        _PageInfo.Open(destFile);
                        IPageInfoObj pageinfo = _PageInfo.GetPageInfo(1);
                        FinishAPage(destPageNo, destFile, pageinfo);
                        _PageInfo.Close();
                    });
            }

            public void FinishAPage(int pageNumber, IPageInfoObj infoobj)
            {
                FinishAPage(pageNumber, GenPDFPath(pageNumber), infoobj);
            }

            /// <summary>
            /// Same steps as the string-parameter callback, but with page info that the caller has
            /// already read.
            /// </summary>
            private void FinishAPage(int pageNumber, string path, IPageInfoObj infoobj)
            {
                PDFPage pagePDF = new PDFPage(_pdlPath, path, 1, pageNumber, PageFileType.SeparatedPDF, infoobj);

                #region
                AdjustPage(pagePDF);
                EmbedKernelInfoForSinglePDF(pagePDF);
                #endregion

                int id = _doc.Count;
                _param.OperNorm.PageGen(id, pagePDF);

                _doc.Ready(id, pagePDF);
                _build.Ready(id, pagePDF);
            }
        #endregion

            #region
            private void EmbedKernelInfoForSinglePDF(PDFPage page)
            {
                if (File.Exists(page.PDFPath))
                {
                    this.ParseEmbedKernelParam();
                    int Rst = this.EmbedPdfVersion(page);
                    this.ReportEmbedKernelMsg(page.PDFPath, Rst);
                }
            }

            /// <summary>
            /// Result codes 0, -1, -2 and -3 are turned into messages by ReportEmbedKernelMsg.
            /// </summary>
            private int EmbedPdfVersion(string filepath, ref int embededKernelVersion)
            {
                return EmbedPDFVersionHelper.EmbedPDFVersion(filepath, ref embededKernelVersion, embedKernelInfo);
            }
        #endregion

            #region
            private int EmbedPdfVersion(PDFPage page)
            {
                // The shared _version is updated by reference and copied onto the page.
                int Rst = EmbedPdfVersion(page.PDFPath, ref _version);
                page.PDFVesion = _version;
                return Rst;
            }

            private void ReportEmbedKernelMsg(string filePath, int nEmbedOK)
            {
                string message = "";
                // Any other code produces no message.
                switch (nEmbedOK)
                {
                    case 0:
                        message = string.Format("{0} {1}", filePath, Resource.EmbedPdfVersion_Suc);
                        ReportRunningInfo(message, 0);
                        break;

                    case -1:
                        message = string.Format("{0} {1}. {2}", Resource.FileNotFound, filePath, Resource.EmbedPDFVersion_Fail);
                        ReportRunningInfo(message, 2);
                        break;

                    case -2:
                        message = string.Format("{0} {1} {2}", Resource.UnknownError, filePath, Resource.EmbedPDFVersion_Fail);
                        ReportRunningInfo(message, 2);
                        break;

                    case -3:
                        message = string.Format("{0} {1}", filePath, Resource.EmbedPDFVersion_Fail);
                        ReportRunningInfo(message, 2);
                        break;
                }
            }

        #endregion

            #region
            private void ParseEmbedKernelParam()
            {
                // Only the value 1 enables either flag; int.Parse throws if a key is missing.
                this.embedKernelInfo = int.Parse(this.m_ini["2", "EMK"]) == 1;
                this.checkKernelInfo = int.Parse(this.m_ini["2", "CHK"]) == 1;
            }

            /// <summary>
            /// Opens the page's PDF on its own, fills spot colours stored as all zero (fourth value
            /// 0 or 255) with the value from the page's spot table whose name matches, and sets the
            /// crop box to start at the origin. Any exception is swallowed and the page keeps the
            /// values it had.
            /// </summary>
            private void AdjustPage(PDFPage page)
            {
                IPDFOpen open = ExtPoint.Services.Find<IPDFOpen>();

                try
                {
                    //IPageInfoObj
                    using (IHosted<IDoPageInfo> pageinfo = open.Open(page.PDFPath))
                    {
                        IPageInfoObj iPageInfoObj = pageinfo.Instance.GetPageInfo(page.PageNo);

                        int spotCount = 0;
                        iPageInfoObj.GetSpotsCount(out spotCount);

                        for (int i = 0; i < page.SpotColorNmber; i++)
                        {
                            if (page.SpotColorValues[i, 0] == 0 && page.SpotColorValues[i, 1] == 0 && page.SpotColorValues[i, 2] == 0 && (page.SpotColorValues[i, 3] == 0 || page.SpotColorValues[i, 3] == 255))
                            {
                                if (spotCount != 0)
                                {
                                    string spotName = null;
                                    for (int j = 0; j < spotCount; j++)
                                    {
                                        iPageInfoObj.GetSpotNameTable(j, out spotName);
                                        // If several table entries share the name, the last match
                                        // wins.
                                        if (String.Equals(page.SpotColorNames[i], spotName))
                                        {
                                            byte[] spotRGBA = new byte[4];
                                            iPageInfoObj.GetSpotValue(j, spotRGBA);
                                            for (int m = 0; m < 4; m++)
                                            {
                                                page.SpotColorValues[i, m] = spotRGBA[m];
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        IPageInfoObj2 iPageInfoObj2 = (IPageInfoObj2)iPageInfoObj;

                        _t_rect_pdf position = new _t_rect_pdf();
                        iPageInfoObj2.GetCropBox(ref position);

                        float[] arry = new float[4];

                        arry[0] = 0;
                        arry[1] = 0;
                        // Only width and height are kept, e.g. llx 10 and urx 600 give 590.
                        arry[2] = position.urx - position.llx;
                        arry[3] = position.ury - position.lly;

                        page.CropBox = arry;
                    }
                }
                catch
                {
                }
            }
        #endregion


        #region 纯虚成员函数

            #region FinishCB的完成内容
            /// <summary>
            /// In NewPage mode with success, clipping runs only for one-file-per-page output;
            /// MultiPDFCB handles its own clipping in ReportJobEndForMultiPDF. Missing fonts are
            /// then sent through the job event, cast to IFontEvent.
            /// </summary>
            public void ReportJobEnd(int result, int pageCount,string listLackFonts)
            {
                if (int.Parse(m_ini["2", "ES"]) == (int)BreakType.NewPage && result == 0)
                {
                    if (int.Parse(m_ini["7", "FP"])!=0)
                    {
                        ClipPages();
                    }                    
                }               
                  
                //所有计划作业完成后，调用会话注册接口把字库缺失记录上报服务器   
                if (_param.JTPEvent != null && !String.IsNullOrEmpty(listLackFonts))
                {
                    uint t = 0;
                    ((IFontEvent)_param.JTPEvent).AddLackFont(listLackFonts, out t);
                }

            }
            public void ReportJobFail(string errorInfo)
            {
                ReportRunningInfo(errorInfo, 2);
            }
            public void ReportJobStart() { }
            public void ReportProgress(int progress)
            {
                // Values above 100 are sent as 99; 100 itself is passed through.
                if (progress > 100)
                {
                    progress = 99;
                }

                _param.Meter.Progress(_nID, progress);
            }
            public void ReportRunningInfo(string runningInfo, int level)
            {
                //替换文件名
                if (!_bReplace && _fakePath != null)
                {
                    // Messages name the final PDF instead of the temporary GUID file.
                    runningInfo = runningInfo.Replace(_fakePath, _pdfPath);
                }

                if (runningInfo.Contains(
                        Beldevo.Brabetra.JTP.Resource.Absent_Font)
                    || runningInfo.Contains(Beldevo.Brabetra.JTP.Resource.Absent_Char)
                    || runningInfo.Contains(Beldevo.Brabetra.JTP.Resource.Absent_Pic)
                    || runningInfo.Contains(Beldevo.Brabetra.JTP.Resource.Replace_Font))
                {
                    string pageNumber = String.Empty;
                    if (_doc.Count > 0)
                    {
                        // The page being produced is one past the pages already registered; no
                        // page number is added before the first page.
                        pageNumber = String.Format(Beldevo.Brabetra.JTP.Resource.PageNo, _doc.Count + 1);
                    }
                    runningInfo = _pdlPath + pageNumber + runningInfo;
                }

                _param.Oper.ReportOpInfo(Beldevo.Brabetra.JTP.Resource.PDF_Generator, runningInfo, (byte)level);
            }
            #endregion

        #region 与_pdfPath绑定
        /// <summary>
        /// Builds &lt;pdf base&gt;_pNNNN.pdf. When not replacing, it picks a free _Vnn name and
        /// moves the generator's temp file &lt;guid&gt;_pNNNN.pdf there if it exists; e.g. page 7
        /// of a.pdf gives a_p0007.pdf, or a_p0007_V01.pdf if that is taken.
        /// </summary>
        protected string GenPDFPath(int nPageNo)
        {
            string path = _pdfPath.Substring(0, _pdfPath.LastIndexOf('.'));
            path = string.Format("{0}_p{1:D4}.pdf", path, nPageNo);

            if (false == _bReplace)
            {
                string strFake = _fakePath.Substring(0, _fakePath.LastIndexOf('.'));
                strFake = string.Format("{0}_p{1:D4}.pdf", strFake, nPageNo);

                int nVersionCount = 0;
                string strTmpPath = path.Substring(0, path.LastIndexOf('.'));
                while (File.Exists(path))
                {
                    nVersionCount++;
                    path = string.Format("{0}_V{1:D2}.pdf", strTmpPath, nVersionCount);
                }
                if (File.Exists(strFake)) System.IO.File.Move(strFake, path);
            }

            return path;
        }
        #endregion

        #region HasInvalidSpot（已屏蔽了）
        private bool HasInvalidSpot(string param)
            {
                // Returns true when any spot colour value in the PageInfo section has four fields
                // that sum to 0.
                INIFileAccessor iniAcc = new INIFileAccessor(param);
                int spotCount = iniAcc.GetInt("PageInfo", "SpotColorNmber", 0);

                if (spotCount == 0)
                {
                    return false;
                }

                for (int i = 0; i < spotCount; i++)
                {
                    string spotColor = string.Format("SpotColor{0}Value", i);
                    // An empty separator array splits on whitespace; fewer than four fields make
                    // strSpot[j] throw.
                    string[] strSpot = iniAcc["PageInfo", spotColor].Split(new char[] { });
                    int sum = 0;
                    for (int j = 0; j < 4; j++)
                    {
                        sum += int.Parse(strSpot[j]);
                    }
                    if (sum == 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        #endregion

            #region Load _Crypt, _PageInfo
            /// <summary>
            /// 加载com，要使用Crypter和PageInfo功能
            /// </summary>
            /// <param name="host"></param>
            private void Load(IComHost host)
            {
                // Objects the host already has under these names are reused; otherwise new ones
                // are adopted under those names.
                if (host.Exist("PDFCrypter") > 0)
                {
                    _Crypt = (ICrypterObj)host.Find("PDFCrypter");
                }
                else
                {
                    _Crypt = (ICrypterObj)host.AdoptCOM("PDFCrypter", COMActivator.CoClassID(typeof(CrypterObjClass)), 1);
                }

                if (host.Exist("PageInfo") > 0)
                {
                    _PageInfo = (IDoPageInfo)host.Find("PageInfo");
                }
                else
                {
                    _PageInfo = (IDoPageInfo)host.AdoptCOM("PageInfo", COMActivator.CoClassID(typeof(DoPageInfoClass)), 1);
                }
            }
        #endregion
        #endregion

        #endregion
        #endregion

        /// <summary>
        /// Callback for combined output: pages are collected as they arrive, all pointing to one
        /// file, and handled together at job end.
        /// </summary>
        private class MultiPDFCB : IPDFCreatorCallback
        {
            private List<PDFPage> m_listPDFPages;
            private string m_strFinalPath;
            private NormPDL m_NormPDL;

            public MultiPDFCB(NormPDL norm)
            {
                m_NormPDL = norm;
                m_listPDFPages = new List<PDFPage>();

                // The final path is fixed once, when the callback is built, from the outer
                // _pdfPath and _bReplace.
                m_strFinalPath = GenMultiPDFPath();
            }

            protected string GenMultiPDFPath()
            {
                string path = m_NormPDL._pdfPath;

                if (false == m_NormPDL._bReplace)
                {
                    int nVersionCount = 0;
                    string strTmpPath = path.Substring(0, path.LastIndexOf('.'));
                    while (File.Exists(path))
                    {
                        nVersionCount++;
                        path = string.Format("{0}_V{1:D2}.pdf", strTmpPath, nVersionCount);
                    }
                }

                return path;
            }

            public void FinishAPage(int pageNumber, string parameter)
            {
                // The page number in the file is the 1-based position in the list; the sep number
                // is the generator's page number.
                PDFPage pagePDF = new PDFPage(m_NormPDL._pdlPath, m_strFinalPath, parameter,
                    m_listPDFPages.Count + 1, pageNumber, PageFileType.UnitePDF);

                //理论上size要到最后才会准确
                m_listPDFPages.Add(pagePDF);
            }

            public void ReportJobEnd(int result, int pageCount,String listLackFonts)
            {
                m_NormPDL.ReportJobEndForMultiPDF(result, m_strFinalPath, m_listPDFPages, listLackFonts);
            }

            public void ReportJobFail(string errorInfo)
            {
                m_NormPDL.ReportJobFail(errorInfo);
            }

            public void ReportJobStart()
            {
                m_NormPDL.ReportJobStart();
            }

            public void ReportProgress(int progress)
            {
                m_NormPDL.ReportProgress(progress);
            }

            public void ReportRunningInfo(string runningInfo, int level)
            {
                m_NormPDL.ReportRunningInfo(runningInfo, level);
            }
        }
    }
}
