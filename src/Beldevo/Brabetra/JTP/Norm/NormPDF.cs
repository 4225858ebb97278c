/*
 * Turns one PDL work item into a document of PDF pages and reports how the run went. Consume sets
 * the order: PreNorm creates the document adapter and origin, and GenParam publishes that adapter
 * as the item's product, loads the ticket and allocates a meter ID. Load then attaches the
 * color-conversion COM object, a PDFProc built from this instance and the ticket runs File2PDF,
 * and PostNorm completes the document, the builder, the item and the meter ID. FinishAPage,
 * ReportProgress and the Report methods use the same m_Doc, m_Param and meter ID, so they depend
 * on GenParam having run. Broken reuses PostNorm with result -1.
 */
using System;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Document;
using Beldevo.PDF.Creator;
using Beldevo.Utils;
using Beldevo.PDFColor;
using Beldevo.Interop;
namespace Beldevo.Brabetra.JTP.Norm
{
    public class NormPDF : INormConsumer
    {
        /// <summary>
        /// Set once at construction; it is told about each origin's start and completion and about
        /// every page, alongside m_Doc.
        /// </summary>
        private IDocBuilder m_Build;
        /// <summary>
        /// Replaced in each PreNorm; its Count gives page indexes and triggers the empty-output
        /// warning.
        /// </summary>
        private IDocAdapter2 m_Doc;

        public NormHold m_NormHold;
        /// <summary>
        /// Allocated in GenParam, used by ReportProgress and finished in PostNorm.
        /// </summary>
        private int m_nID;
        /// <summary>
        /// Copied from the parameter during Consume; Load falls back to DongleInfo.dongleID when it
        /// is zero.
        /// </summary>
        public UInt32 _dongleID;
        public INIFileAccessor m_ini;
        /// <summary>
        /// Copied onto every page in FinishAPage as its PDFVesion.
        /// </summary>
        public int _version;

        [NonSerialized]
        private NormParam m_Param;
        [NonSerialized]
        private DocOrigin m_Origin;
        [NonSerialized]
        public PDFColor.IPDFColorFace _PDFColorFace;

        /// <summary>
        /// Initializes a new instance of the <see cref="NormPDF"/> class.
        /// </summary>
        /// <param name="build">The build.</param>
        public NormPDF(IDocBuilder build)
        {
            m_Build = build;
        }


        /// <summary>
        /// Brokens the specified norm.
        /// </summary>
        /// <param name="norm">The norm.</param>
        /// <param name="item">The item.</param>
        /// <param name="e">The exception.</param>
        public void Broken(NormHold norm, IWorkItem item, Exception e)
        {
            // The finally block still reloads the norm even if reporting or PostNorm throws.
            try
            {
                ReportRunningInfo(Resource.Internal_Error, 2);
                PostNorm(norm, item, -1);
            }
            finally
            {
                norm.Norm.Reload();
            }
        }


        /// <summary>
        /// Parameters this instance.
        /// </summary>
        /// <returns></returns>
        public NormParam _Param()
        {
            return m_Param;
        }

        /// <summary>
        /// Consumes the specified res.
        /// </summary>
        /// <param name="res">The res.</param>
        /// <param name="norm">The norm.</param>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public bool Consume(IResHold res, NormHold norm, IWorkItem item)
        {
            // An aborted item is released and marked Aborted without GenParam or PostNorm, so no
            // meter ID is allocated for it; Consume still returns true.
            if (!PreNorm(norm, item))
            {
                res.Release();
                item.Complete(ItemStatus.Aborted);
                return true;
            }
            INIFileAccessor ini;
            // Must follow PreNorm, because GenParam stores m_Doc as the product and passes
            // m_Origin to m_Build.Initiate, and both are created there.
            GenParam(item, out ini);
            m_Param.OperNorm.PreProcess(item);

            // Set before Load, which reads _dongleID when it has to create the color object.
            _dongleID = m_Param.m_nDongleID;
            Load(norm.ComHost);

            this.m_NormHold = norm;

            // The converter receives this instance and the ticket with its input and output names
            // already filled in.
            PDFProc proc = new PDFProc(this, ini);

            int result = proc.File2PDF();

            PostNorm(norm, item, result);

            res.Release();

            return true;
        }

        /// <summary>
        /// Fills the param.
        /// </summary>
        /// <param name="norm">The norm.</param>
        /// <param name="item">The item.</param>
        /// <param name="param">The param.</param>
        public void FillParam(NormHold norm, IWorkItem item, out NormItem param)
        {
            // Always throws; the parameters for this consumer are built by GenParam during
            // Consume.
            throw new NotSupportedException("Unexpected");
        }
        /// <summary>
        /// Posts the norm.
        /// </summary>
        /// <param name="norm">The norm.</param>
        /// <param name="item">The item.</param>
        /// <param name="result">The result.</param>
        public void PostNorm(NormHold norm, IWorkItem item, int result)
        {            
            // Zero pages only raises a level 1 warning naming the input path, and completion still
            // goes ahead.
            if (m_Doc.Count == 0)
            {
                ReportRunningInfo(string.Format(Resource.No_Output,
                    ((PdlFile)item.Origin).PathName), 1);
            }

            // Any nonzero result, including -1 from Broken, is reported at level 2.
            if (result != 0)
            {
                ReportRunningInfo(string.Format(Resource.Generator_Fail,
                    ((PdlFile)item.Origin).PathName), 2);
            }            
            // Completion order: the document, then the builder's origin, then the work item with
            // its result, and last the meter ID from GenParam.
            m_Doc.Complete();
            m_Build.Complete(m_Origin);
            
            NormHelper.Complete(item, result);
            m_Param.Meter.FinishID(m_nID);
        }

        
        /// <summary>
        /// Prenorms the specified norm.
        /// </summary>
        /// <param name="norm">The norm.</param>
        /// <param name="item">The item.</param>
        public bool PreNorm(NormHold norm, IWorkItem item)
        {
            // For an aborted item, m_Doc and m_Origin keep their values from the previous item.
            if (WorkItem.IsAbort(item))
            {
                return false;
            }

            // Each item gets a fresh adapter; the origin ties it to the item and marks its pages
            // as PDFPage.
            m_Doc = DefaultDocAdapter.Activate(string.Empty);            
            m_Origin = new DocOrigin(m_Doc, item);
            m_Origin.DocType = typeof(PDFPage);
            m_Origin.DataPath = string.Empty;

            return true;
        }

        public void FinishAPage(
            string pdlPath, string pdfPath,
            int pageNumber, int sepNO, PageFileType fileType, Beldevo.PDF.IPageInfoObj pageinfo)
        {
            PDFPage nPage = new PDFPage(pdlPath, pdfPath, pageNumber, sepNO, fileType, pageinfo);
            // The index is the adapter's Count before this page is readied, and that same index
            // goes to OperNorm.PageGen, m_Doc and m_Build.
            int inx = m_Doc.Count;
            m_Param.OperNorm.PageGen(inx, nPage);

            nPage.PDFVesion = _version;

            m_Doc.Ready(inx, nPage);
            m_Build.Ready(inx, nPage);
        }

        public void ReportJobEnd(int result, string listLackFonts)
        {
            // Only the missing-font list is forwarded, and only when a JTPEvent is set; that event
            // must implement IFontEvent or the cast throws, and the returned ID is discarded.
            if (m_Param.JTPEvent != null)
            {
                uint ID = 0;
                ((IFontEvent)m_Param.JTPEvent).AddLackFont(listLackFonts, out ID);
            }
        }

        public void ReportJobFail(String errorInfo)
        {
            ReportRunningInfo(errorInfo, 2);
        }

        public void ReportJobStart()
        {
        }

        public void ReportProgress(int progress)
        {
            // Progress is reported against the meter ID that GenParam allocated.
            m_Param.Meter.Progress(m_nID, progress);
        }

        public void ReportRunningInfo(string runningInfo, int level)
        {
            // The level is narrowed to a byte, and the source is always the PDF generator
            // resource.
            m_Param.Oper.ReportOpInfo(Resource.PDF_Generator, runningInfo, (byte)level);
        }

        

        private void GenParam(IWorkItem item, out INIFileAccessor ini)
        {
            // The item must be an IDividedWorkItem whose ancestor is an IExecItem; m_Doc goes into
            // the ancestor's product list at this item's DivideIndex, with a null log.
            IDividedWorkItem div = item as IDividedWorkItem;
            IExecItem root = div.Ancestor() as IExecItem;
            IMultiProduct<ExecProduct> products = (IMultiProduct<ExecProduct>)root.Product();
            ExecProduct product;
            product.Product = m_Doc;
            product.Log = null;
            products[(int)div.DivideIndex] = product;
            // Parameters come from the ancestor's step, and its ticket string is handed to
            // INIFileAccessor.
            m_Param = (NormParam)root.Step.Parameter;
            string nTicket = m_Param.Ticket;

            ini = new INIFileAccessor(nTicket);
           

            string inFile = (item.Origin as PdlFile).PathName;

            // GenImagePath rewrites section 3 key FSP from its current value and the input path;
            // section 0 gets IFN as the input name and OFN as the output name, which GenPDFPath
            // derives from the input.
            ini["3", "FSP"] = BasicNormJobTicket.GenImagePath(ini["3", "FSP"], inFile);
            ini["0", "IFN"] = inFile;
            string outFile = BasicNormJobTicket.GenPDFPath(inFile, m_Param.Oper);
            ini["0", "OFN"] = outFile;
            
            // Uses m_Origin created in PreNorm.
            m_Build.Initiate(m_Origin);

            m_nID = m_Param.Meter.AllocID();
            this.m_ini = ini;
        }

        private void SetTempDir(PDFColor.IPDFColorFace face)
        {
            // The GUID text is appended to the face's existing TempDir as a subdirectory, so each
            // newly created face gets a folder of its own.
            Guid guid = Guid.NewGuid();
            face.TempDir = System.IO.Path.Combine(face.TempDir, guid.ToString());
        }

        private void Load(IComHost host)
        {
            // An RGB2CMYKConvert object already on the host is reused as it is; only a newly
            // adopted one gets a temp folder and loads fzpc.dll.
            if (host.Exist("RGB2CMYKConvert") > 0)
            {
                _PDFColorFace = host.Find("RGB2CMYKConvert") as PDFColor.IPDFColorFace;
            }
            else
            {
                _PDFColorFace = host.AdoptCOM("RGB2CMYKConvert", Beldevo.Interop.COMActivator.CoClassID(typeof(PDFColorFaceClass)), 1) as PDFColor.IPDFColorFace;
                SetTempDir(_PDFColorFace);
                _PDFColorFace.Load2("fzpc.dll", (_dongleID == 0) ? DongleInfo.dongleID : _dongleID, 0x10);
            }
        }
    }
}
