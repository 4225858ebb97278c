/*
 * Converts one compressed input job into a PDF page and adds that page to the workflow document.
 * Consume drives each run in this order: PreNorm opens a fresh document, GenParam loads the job
 * ticket INI and writes the input and output paths into it, Load brings up the color COM object,
 * and PDS2PDF decompresses and opens the file. PDSNextprocess then optionally clips bleed and
 * scale, embeds the plug-in version and hands the page to FinishAPage, and PostNorm completes
 * everything. The INI accessor doubles as shared state: GenDestPath and GenTempDestPath rewrite
 * its "OFN" entry, and later steps read the output path back from it.
 */
using System;
using Beldevo.PDF;
using Beldevo.PDFColor;
using Beldevo.Interop;
using Beldevo.Collections;

using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Brabetra;
using Beldevo.Utils;
using Beldevo.Brabetra.JTP.Norm;


namespace Beldevo.Brabetra.JTP.Norm
{
   public class NormPDS :INormConsumer
   {
        /// <summary>
        /// Receives Initiate, Ready and Complete for the same DocOrigin that goes to m_Doc.
        /// </summary>
        IDocBuilder m_Build;
        /// <summary>
        /// Created again for each job in PreNorm and placed as this divided item's product in
        /// GenParam.
        /// </summary>
        IDocAdapter2 m_Doc;
        /// <summary>
        /// Page-info handle opened by PDSPreprocess and closed in PDSNextprocess.
        /// </summary>
        public IDoPageInfo m_PageInfo;
        /// <summary>
        /// Job ticket loaded in GenParam; its ["0","OFN"] entry holds the current output path and
        /// changes as destination names are generated.
        /// </summary>
        INIFileAccessor m_INI;
        /// <summary>
        /// Meter slot from m_Param.Meter.AllocID, used by ReportProgress and released in PostNorm.
        /// </summary>
        int m_nID;
        //加密狗参数
        public uint _dongleID;


        //是否将plug-in的版本信息回写到pdf的kernel文件中
        public bool embedKernelInfo = true;
        //是否检测输出的pdf是不是plug-in出来的pdf
        public bool checkKernelInfo;
        /// <summary>
        /// Set by reference in EmbedKernelInfo and copied onto each PDFPage in FinishAPage.
        /// </summary>
        private int _version;

        [NonSerialized]IPDFColorFace _PDFColorFace;
        [NonSerialized]NormParam m_Param;
        [NonSerialized]DocOrigin m_Origin;
        public NormHold m_NormHold;

        public IPDFMerging m_PDFMerge;

        //- - - - - - - - - - - Norm Interface Implement - - - - - - - - - - - - - -
        public NormPDS(IDocBuilder build)
        {
            m_Build = build;
        }

        public void Broken(NormHold norm, IWorkItem item, Exception e)
        {
            // Assumes m_Doc and m_Param were already set up for this job, because PostNorm uses
            // both.
            ReportRunningInfo(Resource.Internal_Error, 2);
            PostNorm(norm, item, -1);
        }
        public bool Consume(Beldevo.Workflow.Resource.IResHold res, NormHold norm, IWorkItem item)
        {

            // An aborted item is cancelled here before any parameters, meter slot or builder
            // initiation are set up, so PostNorm is not called for it.
            if (PreNorm(norm, item) == false)
            {
                res.Release();
                item.Complete(ItemStatus.Canceled);
                return true;
            }

            // GenParam has to run before PreProcess and Load, because it sets m_Param, and both of
            // those read from m_Param.
            GenParam(item, out m_INI);

            m_Param.OperNorm.PreProcess(item);

            _dongleID = m_Param.m_nDongleID;        //设置dongleID
            Load(norm.ComHost);                      //加载pdf色库

            m_NormHold = norm;
            int nRet = PDS2PDF(norm.ComHost);

            PostNorm(norm, item, nRet);


            res.Release();
            return true;
        }
        public void FillParam(NormHold norm, IWorkItem item, out Beldevo.PDF.Creator.NormItem param)
        {
            throw new NotSupportedException("Unexpected");
        }
        //- - - - - - - - - - - IWeave L<NormHold, IDetailWorkItem> - - - - - - - - -
        public void PostNorm(NormHold norm, IWorkItem item, int result)
        {
            // An empty document means FinishAPage was never reached, and this is reported at level
            // 1 rather than as an error.
            if (m_Doc.Count == 0)
                ReportRunningInfo(string.Format(Resource.No_Output, (item.Origin as PdlFile).PathName), 1);
            if (result != 0)
                ReportRunningInfo(string.Format(Resource.Generator_Fail, (item.Origin as PdlFile).PathName),2);
            // Completes the document, the builder, the work item and the meter slot in that order,
            // even when result is non-zero.
            m_Doc.Complete();
            m_Build.Complete(m_Origin);
            NormHelper.Complete(item, result);
            m_Param.Meter.FinishID(m_nID);
        }
        public bool PreNorm(NormHold norm, IWorkItem item)
        {
            if (WorkItem.IsAbort(item))
                return false;

            // Each call replaces the document and origin, so one NormPDS instance processes one
            // job at a time.
            m_Doc = DefaultDocAdapter.Activate(string.Empty);
            m_Origin = new DocOrigin(m_Doc, item);
            m_Origin.DocType = typeof(PDFPage);
            m_Origin.DataPath = string.Empty;

            return true;
        }

        public void FinishAPage(string pdlPath, 
                                string pdfPath, 
                                int pageNumber, 
                                int sepNo, 
                                PageFileType fileType, 
                                IPageInfoObj pageinfo)
        {
            PDFPage oPage = new PDFPage(pdlPath, pdfPath, pageNumber, sepNo, fileType, pageinfo);
            // The page's reference number is the document's count before it is added, so pages are
            // numbered 0, 1, 2 in the order they finish.
            int nRef = m_Doc.Count;
            m_Param.OperNorm.PageGen(nRef, oPage);

            // The version has to be set before Ready, since Ready passes the page on to both the
            // document and the builder.
            oPage.PDFVesion = this._version;

            m_Doc.Ready(nRef, oPage);
            m_Build.Ready(nRef, oPage);
        }

        private void Load(Beldevo.Interop.IComHost host)
        {
            // The COM object is shared through the host under this name; the library and dongle ID
            // are loaded only when this call creates it, not when an existing instance is reused.
            if (host.Exist("PDFEmbedKernelInfo") > 0)
            {
                _PDFColorFace = (IPDFColorFace)host.Find("PDFEmbedKernelInfo");
            }
            else
            {
                _PDFColorFace = (IPDFColorFace)host.AdoptCOM("PDFEmbedKernelInfo", Beldevo.Interop.COMActivator.CoClassID(typeof(PDFColorFaceClass)), 1);
                // A dongle ID of 0 falls back to DongleInfo.dongleID.
                _PDFColorFace.Load("fzpc.dll", _dongleID == 0 ? DongleInfo.dongleID : _dongleID);
            }
        }

        public void ReportJobEnd(int result, string listLackFonts)
        {
            // Only the missing-font list is passed on, by casting JTPEvent to IFontEvent; nothing
            // is sent when no event sink is set.
            if (m_Param.JTPEvent != null)
            {
                uint id = 0;
                ((IFontEvent)m_Param.JTPEvent).AddLackFont(listLackFonts, out id);
            }
        }

        public void ReportJobFail(string errorInfo)
        {
            ReportRunningInfo(errorInfo, 2);
        }
        public void ReportJobStart()
        {
        }
        public void ReportProgress(int progress)
        {
            m_Param.Meter.Progress(m_nID, progress);
        }
        public void ReportRunningInfo(string runningInfo, int level)
        {
            m_Param.Oper.ReportOpInfo(Resource.PDF_Generator, runningInfo, (byte)level);
        }

        void GenParam(IWorkItem item, out INIFileAccessor ini)
        {
            // Assumes the item is a divided item whose ancestor is an IExecItem with a
            // multi-product; otherwise these casts yield null and the next member access throws.
            IDividedWorkItem div = item as IDividedWorkItem;
            IExecItem exec = div.Ancestor() as IExecItem;

            IMultiProduct<ExecProduct> prods = (IMultiProduct<ExecProduct>)exec.Product();
            ExecProduct proditem;
            proditem.Product = m_Doc;
            proditem.Log = null;
            // Places this job's document in the parent's product slot for this division index.
            prods[(int)div.DivideIndex] = proditem;

            m_Param = exec.Step.Parameter as NormParam;

            string cfgPath = m_Param.Ticket;
            ini = new INIFileAccessor(cfgPath);
            
            string pdlName = (item.Origin as PdlFile).PathName;
            // The "FSP" image path in section 3 is rebuilt from the input file name before the
            // input and output names are stored.
            ini["3", "FSP"] = BasicNormJobTicket.GenImagePath(ini["3", "FSP"], pdlName);
            string destName =BasicNormJobTicket.GenPDFPath(pdlName, m_Param.Oper);
            ini["0", "IFN"] = pdlName;
            ini["0", "OFN"] = destName;

            // Needs m_Origin from PreNorm, so PreNorm must have run first.
            m_Build.Initiate(m_Origin);

            m_nID = m_Param.Meter.AllocID();
        }

        protected int PDS2PDF(Beldevo.Interop.IComHost host)
        {
            int result = 0;
            try
            {
                PDSPreprocess(host);
            }
            catch (PDFOpenException e)
            {
                #region 增加详细错误信息
                // Only PDFOpenException is caught here; on that path the error is reported, the
                // job is ended with an empty font list and the output file is deleted.
                string errorMess = PDFOper.GenError(e.Error, m_INI["0", "OFN"]);
                ReportRunningInfo(errorMess, 2);
                ReportJobEnd(2, "");
                result = 1;
                #endregion
            }
            if (result == 0)
            {
                result = PDSNextprocess();
            }
            else //删除解压生成的文件
            {
                System.IO.File.Delete(m_INI["0", "OFN"]);
            }
            return result;
        }
        //- - - - - - - - - - - - - - Protected - - - - - - - - - - - - - - - - - - - - - 
        protected int PDSPreprocess(Beldevo.Interop.IComHost host)
        {
            // GenDestPath(1) always runs and stores its result in OFN; when ES is 1,
            // GenTempDestPath builds a temporary name from that updated OFN and replaces it.
            string destFile = GenDestPath(1);
            if (Int32.Parse(m_INI["2", "ES"]) == 1)
            {
                destFile = GenTempDestPath(1);
            }
            int nRet = 1;
            FileUnZip.DeCompress dcs = new FileUnZip.UnZip();
            try
            {
                // ExecDeCompress is treated as successful only when it returns 0; both an
                // exception and a non-zero return lead to the same throw below.
                nRet = dcs.ExecDeCompress(m_INI["0", "IFN"], destFile, "");
            }
            catch
            {
                throw new Exception(PDFOpenError.UnZipError.ToString());
            }

            if (nRet != 0)
            {
                throw new Exception(PDFOpenError.UnZipError.ToString());
            }
            else
            {
                string strOkInfo = string.Format(Resource.DECMPS_SUC, destFile);
                ReportRunningInfo(strOkInfo, 0);
            }

            // The output PDF is opened with the password from ["4","P"] and no extra parameters;
            // the returned handle is kept in m_PageInfo for PDSNextprocess.
            m_PageInfo = PDFOper.Cryptor(host, destFile, m_INI["4", "P"],null);

            return 0;
        }

        protected int PDSNextprocess()
        {
            IPageInfoObj pageinfo = null;
            try
            {
                // If page 1's info cannot be read, the handle is closed and 1 is returned,
                // skipping embedding, page creation and the final progress report.
                pageinfo = m_PageInfo.GetPageInfo(1);
            }
            catch
            {
                m_PageInfo.Close();
                string strErrInfo = string.Format(Resource.GETPAGEINFO_FAIL, m_INI["0", "OFN"]);
                ReportRunningInfo(strErrInfo, 2);
                ReportJobEnd(2, "");
                return 1;
            }         
            // When ES is 1, the file goes through bleed clipping and scaling, and each clipped
            // output is registered through the callback.
            if (Int32.Parse(m_INI["2", "ES"]) == 1)
            {
                string s3 = m_INI["0", "OFN"];
                //处理出血线和scale
                //--------------------------------------------------------
                m_PDFMerge = (IPDFMerging)m_NormHold.ComHost.HostCOM<PDFMergingClass>();
                var interopFactory = Beldevo.Brabetra.ExtPoint.Services.Find<IPDFOpen>();
                // The factory's Cryptor returns an action that sets up the merging COM object for
                // the file in s3.
                var action = interopFactory.Cryptor(m_NormHold.ComHost, s3);
                action(m_PDFMerge);
                //--------------------------------------------------------
                ClipType cType = (ClipType)Int32.Parse(m_INI["2", "BM"]);
                // If MB does not parse, TryParse leaves mBleed at 0.
                float mBleed;
                Single.TryParse(m_INI["2", "MB"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out mBleed);

                //处理pdf出血线和scale,并获取page信息
                ClipPdfHelper.AutoClipPDFToSingle(m_PageInfo,
                                                  m_PDFMerge,
                                                  new System.Collections.Generic.List<string>() { s3 },
                                                  cType, 
                                                  mBleed,
                                                  GenDestPath,
                                                  delegate(string dest, int pageNo)
                                                      {
                                                          EmbedKernelInfo(m_INI["0", "OFN"]);
                                                          // Every page is registered as page 1, separation 1,
                                                          // body, with the info read from page 1.
                                                          FinishAPage(m_INI["0", "IFN"], m_INI["0", "OFN"], 1, 1, PageFileType.Body, pageinfo);
                                                      }
                                                  );
            }
            else
            {
                EmbedKernelInfo(m_INI["0", "OFN"]);
                FinishAPage(m_INI["0", "IFN"], m_INI["0", "OFN"], 1, 1, PageFileType.Body, pageinfo);
            }


            // Reached only on success, after every page has been registered.
            ReportProgress(100);
            m_PageInfo.Close();

            return 0;
        }

		/// <summary>
		/// Re-reads the EMK and CHK flags from the ticket on every call, so the public fields
		/// reflect the current job.
		/// </summary>
		private void ParseEmbedKernelParam()
		{
			//是否将插件版本写入pdf文件
			embedKernelInfo = Int32.Parse(m_INI["2", "EMK"]) == 1;
			//是否检测pdf是否是PDFnx输出的正常pdf文件
			checkKernelInfo = Int32.Parse(m_INI["2", "CHK"]) == 1;
		}

		private void EmbedKernelInfo(string filepath)
		{
			// Nothing is embedded or reported when the output file does not exist.
			if (System.IO.File.Exists(filepath))
			{
				ParseEmbedKernelParam();

				// embedKernelInfo decides whether the version is actually written; _version is
				// updated by reference for FinishAPage.
				int nEmbedOK = EmbedPDFVersionHelper.EmbedPDFVersion(filepath, ref _version, embedKernelInfo);

				ReportEmbedKernelMsg(filepath, nEmbedOK);
			}
		}

        private void ReportEmbedKernelMsg(string filePath, int nEmbedOK)
        {
            string outMes;
            // 0 is reported as success at level 0, -1 as a version mismatch, and any other value
            // as a failure; both of the latter are reported at level 2.
            if (nEmbedOK == 0)
            {
                outMes = string.Format("{0} {1}", filePath, Resource.EmbedPdfVersion_Suc);
                ReportRunningInfo(outMes, 0);
            }
            else
            {
                if (nEmbedOK == -1)
                {
                    outMes = string.Format("{0} {1}", filePath, Resource.EmbededVersionDifferect);
                    ReportRunningInfo(outMes, 2);
                }
                else
                {
                    outMes = string.Format("{0} {1}", filePath, Resource.EmbedPDFVersion_Fail);
                    ReportRunningInfo(outMes, 2);
                }
            }
        }

        /// <summary>
        /// Example: with OFN "C:\out\job.pdf" and pageNo 1 the result is "C:\out\job_p0001.pdf";
        /// unless DSF is "Replace" (case-insensitive), an existing file gives "job_p0001_V01.pdf",
        /// then "_V02", until the name is free. OFN must contain a '.', otherwise Substring throws.
        /// </summary>
        private string GenDestPath(int pageNo)
        {
            string strPath = m_INI["0", "OFN"];
            strPath = string.Format("{0}_p{1:D4}.pdf", strPath.Substring(0, strPath.LastIndexOf('.')), pageNo);

            if (string.Compare(m_INI["7", "DSF"], "Replace", true) != 0)
            {
                int nIndex = 0;
                string filename = strPath.Substring(0, strPath.LastIndexOf('.'));

                while (System.IO.File.Exists(strPath))
                {                    
                    nIndex++;
                    strPath = string.Format("{0}_V{1:D2}.pdf", filename, nIndex);
                }
            }
            m_INI["0", "OFN"] = strPath;

            return strPath;
        }

        /// <summary>
        /// Builds the same "_p0001" name as GenDestPath, but passes it to ClipPdfHelper for a
        /// temporary name without checking for existing files, and stores the result in OFN.
        /// </summary>
        private string GenTempDestPath(int pageNo)
        {
            string strPath = m_INI["0", "OFN"];
            strPath = string.Format("{0}_p{1:D4}.pdf", strPath.Substring(0, strPath.LastIndexOf('.')), pageNo);
            strPath = ClipPdfHelper.GenarateTempFileName(strPath);
            m_INI["0", "OFN"] = strPath;
            return strPath;
        }
   }
}
