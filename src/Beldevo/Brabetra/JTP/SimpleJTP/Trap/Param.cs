/*
 * Builds the per-page parameter object for the trapping step and hands it to the processing
 * pipeline. When the host starts, the plugin chains a filter. For each divided work item, that
 * filter creates a PDFParam from the step's operation and origin PDF. It attaches the host
 * callback and the ticket obtained from ParseTrapTicket, reads the timeout, and stores the result
 * in the SimpleProcItem. PDFParam gathers everything the engine needs in one TrapItem, and PTCB
 * turns engine message codes into text for each callback in its chain.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Trap;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    [Serializable]
    public class PDFParam: BasePDFParam
    {
        /// <summary>
        /// Created once in the constructor, then filled step by step by ParseParam, SetTicket,
        /// SetProcCB and SetAbort before the engine reads it.
        /// </summary>
        TrapItem item;
        public TrapItem Item { get { return item; } }

        public PDFParam()
        {
            item = new TrapItem();
            item.flags = 0;
            item.streamIn = null;
        }

        /// <summary>
        /// Needs Oper and the source and destination paths set first; SelectSingleNode returns null
        /// without a GeneralParams element, so the next line would then throw.
        /// </summary>
        public override void ParseParam()
        {
            item.file = SourcePathName;
            item.outfile = DestPathName;
            XmlElement ep = (XmlElement)Oper.Root.SelectSingleNode(".//GeneralParams");
            TimeOut = ep.JDFFloat("FZ_TimeOut");
        }
        public void SetTicket(string ticket)
        {
            item.ticket = ticket;
        }
        /// <summary>
        /// Each call pushes a new PTCB at the head, so after registering A and then B, messages
        /// reach B first and then A.
        /// </summary>
        public void SetProcCB(IProcCB cb)
        {
            item.callBack = new PTCB
            {
                Next = item.callBack,
                CallBack = cb
            };
        }
        /// <summary>
        /// Only the first abort handle is kept; later calls are ignored, and their work item is not
        /// watched.
        /// </summary>
        public void SetAbort(IPTAbortAsync abort, IWorkItem work)
        {
            if (item.abort == null)
            {
                item.abort = abort;
                // When the work item's status changes to an abort state, the engine's async abort
                // is triggered; the handler is never unsubscribed.
                work.StatusChanged += (IWorkItem o, ItemStatusChangedArgs a) =>
                {
                    if (WorkItem.IsAbort(a.Changed))
                        abort.abort();
                };
            }
        }
        /// <summary>
        /// With NodeID "5" and SourceFileName "cover.pdf", the name becomes "5_cover" and the
        /// result is "&lt;job page folder&gt;/5_cover_Trap.pdf".
        /// </summary>
        public override PDFFile Dest()
        {
            string sourceFileName = Path.ChangeExtension(SourceFileName, null);
            sourceFileName = String.Join("_", NodeID, sourceFileName);
            string jobFolder = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
            string destFileName = Path.Combine(jobFolder, String.Join("_", sourceFileName,
                "Trap.pdf"));
            // The folder is created here so the engine can write the output file.
            if (!Directory.Exists(jobFolder))
                Directory.CreateDirectory(jobFolder);

            string[] parts = sourceFileName.Split('_');
            // If IsPageNumber accepts any underscore-separated part, the name is rebuilt with
            // "Trap_" before that part, so "5_cover_3" becomes "5_cover_Trap_3.pdf".
            bool IsSeparation = parts.Any(s => s.IsPageNumber());
            if (IsSeparation)
            {
                var baseName = String.Join("_", parts.Select(next =>
                    next.IsPageNumber() ? "Trap_" + next : next).ToArray());
                destFileName = Path.Combine(jobFolder, Path.ChangeExtension(baseName, ".pdf"));
            }
            return Beldevo.Brabetra.JTP.SimpleJTP.JDF.PDFFile.Create(destFileName, Source.Pages);
        }

        /// <summary>
        /// Companion image paths drop the PDF extension and add a suffix, so "job/a.pdf" gives
        /// "job/a_Pre.jpg" and "job/a_Tmb.jpg".
        /// </summary>
        public string SourcePrePathName
        {
            get
            {
                return Path.ChangeExtension(SourcePathName, null) + "_Pre.jpg";
            }
        }
        public string SourceThumPathName
        {
            get
            {
                return Path.ChangeExtension(SourcePathName, null) + "_Tmb.jpg";
            }
        }
        public string DestPrePathName
        {
            get
            {
                return Path.ChangeExtension(DestPathName, null) + "_Pre.jpg";
            }
        }
        public string DestThumPathName
        {
            get
            {
                return Path.ChangeExtension(DestPathName, null) + "_Tmb.jpg";
            }
        }
    }
    /// <summary>
    /// Node of a singly linked callback chain, built by PDFParam.SetProcCB.
    /// </summary>
    class PTCB : IPTCallback
    {
        public IPTCallback Next
        {
            get;
            set;
        }
        public IProcCB CallBack
        {
            get;
            set;
        }
        public void ReportMsg(UInt32 code, String param)
        {
            // A code that maps to an empty string is not shown to this callback, but the raw code
            // still goes down the chain.
            string errMsg = ReportInfo.GetErrString(code, param);
            if (errMsg!=String.Empty)
                CallBack.ReportMsg(errMsg, ReportInfo.GetErrType(code));
            if (Next != null)
                Next.ReportMsg(code, param);
        }
    }

    /// <summary>
    /// 解析票据参数以及色容信息
    /// </summary>
    [Serializable]
    public class PIProcParam :IPlugin, IPluginInit
    {
        #region IPluginInit Members

        public void Initiate(IProcessHost host)
        {
            // The filter is added when the host raises Starting, not during Initiate itself.
            host.Starting += (object o, EventArgs a) =>
            {
                FilterChain.Chain(host.Filters(), new ParamFilter());
            };
        }
        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IPlugin Members

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }
        public void Uninstall(IPlugSite site)
        {
        }

        #endregion

        /*
		 * 生成参数数据的过滤器
		 */
        class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get
                {
                    return -8;
                }
            }
            /// <summary>
            /// Assumes a divided work item and a ParseTrapTicket entry in the step dictionary; if
            /// either is missing, the casts fail.
            /// </summary>
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                ContextDict dict = item.StepDict();
                OperItem op = dict.Find<OperItem>();

                PDFFile file = item.FindOrigin<PDFFile>();
                int page = (int)((IDividedWorkItem)item).DivideIndex;
                PDFParam p = new PDFParam
                {
                    Oper = op,
                    Source = file,
                    DividedIndex = page
                };

                var parser=(ParseTrapTicket)dict[typeof(ParseTrapTicket)];

                var sInfo = parser.GetTicket(file.PathName);
                var sMsg = parser.GetTrapSpotReport();
                //设置异步的回调
                p.SetProcCB(param.cb);
                // The ticket is looked up by the origin PDF's path, so each page of one file gets
                // the same ticket.
                p.SetTicket(sInfo);
                //解析JDF的参数
                p.ParseParam();
                // Must be set before base.Param so that later filters see the finished parameter.
                param.param = p;
                // Spot-colour messages collected by the parser go straight to the host callback,
                // without a code lookup through PTCB.
                foreach (var msg in sMsg)
                    param.cb.ReportMsg(msg.MSG, msg.MSGType);
                base.Param(item, ctx, ref param);
            }
        }
    }
	/**拼版套印工序专色信息数据结构**/
	struct ColorantDetail
		{
			public String ColorName;//专色名
			public string ColorType;//类型
			public float NeutralDensity;//密度值
			public float StepLimit;//递降值
			public float ColorScaling;//墨量百分比
			public Boolean IsAutoCal;//是否自动计算
		}

	/// <summary>
	/// One text message and its severity, as returned by GetTrapSpotReport and reported by the
	/// filter.
	/// </summary>
	struct TrapSpotReport
		{
			public string MSG;
			public MessageType MSGType;
		}
}
