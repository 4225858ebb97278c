using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Beldevo.Collections;
using Beldevo.Brabetra.JTP;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.RIP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Brabetra.PDF.Preview
{
    /// <summary>
    /// PDF 预览服务(IPDFPreview): 以一个 RIP(RipInstIA)在 Host2 处理主机上生成各页的 JPEG 预览
    /// (PIPrevGen), 或收集一页的网点颜色(PICollectColor); 中止超时则终止 RIP 主机(PIAbortWithKill)
    /// </summary>
    [ElecrocExtension]
    public class PDFPreview : IPDFPreview
    {
        private ProcessHost2 _host;

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IPDFPreview>(new PDFPreview());
        }

        class PreviewDst : IPreviewDst
        {
            public string DstJPGPath { get; set; }

            public string[] Colors
            {
                get { return new string[0]; }
            }

            public byte[] SpotCMYK(string spot)
            {
                return new byte[4];
            }
        }

        /// <summary>一页的 RIP 参数: 文件与票据(分辨率, 8 位, 页码)</summary>
        class PageParam : RipParticipant2
        {
            public string PathName;
            public int PageNo;
            public int ResXY;

            public override void RipParam(IKeyedPackager<Type, object> context, ref RipItem item)
            {
                var device = new Hashtable();
                device[RipDictKey.HWResolution] = new float[] { ResXY, ResXY };
                device[RipDictKey.BitsPerPixel] = 8;
                device[RipDictKey.SeparationOrder] = new object[] { RipDictKey.Cyan, RipDictKey.Magenta, RipDictKey.Yellow, RipDictKey.Black };
                var ticket = new Hashtable();
                ticket[RipDictKey.Device] = device;
                ticket[RipDictKey.PageNumber] = PageNo;
                item.file = PathName;
                item.ticket = DictString.Convert(ticket);
                base.RipParam(context, ref item);
            }
        }

        ProcessHost2 Host()
        {
            lock (this)
            {
                if (_host != null)
                    return _host;
                var host = ProcessHost2.Default();
                host.Install(new PIAbortWithKill());
                host.Install(new PIPrevGen());
                host.Install(new PICollectColor());
                IComHost clr = COMActivator.CreateInprocHost();
                string dir = (string)clr.CLRHost().HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");
                var rip = new RipInstIA { Host = Environment.MachineName, ModuleName = dir + "\\Rip\\bin\\PDFRIP.dll", ActiveCMS = CMSModule.All };
                if (!rip.Load())
                    throw new InvalidOperationException("PDF RIP not loaded");
                host.Services.Find<IResCluster>().Add(rip);
                host.Initiate();
                return _host = host;
            }
        }

        /// <summary>一页的工作: 输入为其上下文(GenericRip2 计算, 页的参数, 预览或颜色)</summary>
        IWorkItem Page(string pathName, int pageNo, int resXY, object target)
        {
            var ctx = new KeyedPackager<Type, object>();
            ctx.Register<IComputing>(new GenericRip2());
            if (target is DotColors)
                ctx.Register((DotColors)target);
            else
                ctx.Register<IPreviewDst>((IPreviewDst)target);
            ctx.Wrap<IRipParticipant2>(0, (o, next) => new PageParam
            {
                Next = (IRipParticipant2)next(o), PathName = pathName, PageNo = pageNo, ResXY = resXY,
            });
            return new WorkItemV(pathName) { Input = ctx, Caption = string.Format("{0}/{1}", pathName, pageNo) };
        }

        /// <summary>
        /// 各页的 JPEG 预览写到 dstJPG(文件, 页码) 给出之处; 工作在各页完成后完成
        /// </summary>
        public IWorkItem Commit(string pathName, int ResXY, Func<string, int, string> dstJPG)
        {
            var host = Host();
            int count = 1;
            var info = new DoPageInfoClass();
            try
            {
                info.Open(pathName);
                count = info.GetTotalPages();
                info.Close();
            }
            catch (Exception)
            {
                // 不能读的文件: 由 RIP 报告其错误
            }
            var whole = new WorkItemV(pathName);
            whole.Start();
            var pages = Enumerable.Range(1, count)
                .Select(no => Page(pathName, no, ResXY, new PreviewDst { DstJPGPath = dstJPG(pathName, no) })).ToList();
            pages.OnCompleteAll(list => whole.Complete(list.Aggregate(ItemStatus.Succeed, (s, o) => s | (o.Status & ItemStatus.Overwrite))));
            foreach (var page in pages)
            {
                whole.ChainAbort(page);
                host.Services.Make<IEnqueue>().Enqueue(page);
            }
            return whole;
        }

        /// <summary>
        /// 一页的网点颜色(有网点的分色): Result 等待工作完成后给出
        /// </summary>
        public DotPanesRet DotPanes(string pathName, int pageNo)
        {
            var colors = new DotColors { Colors = new string[0] };
            var work = Page(pathName, pageNo, 72, colors);
            var done = new ManualResetEvent(false);
            work.StatusChanged += (o, a) =>
            {
                if (WorkItem.IsCompleted(a.Changed))
                    done.Set();
            };
            Host().Services.Make<IEnqueue>().Enqueue(work);
            return new DotPanesRet
            {
                Work = work,
                Result = () =>
                {
                    done.WaitOne();
                    return colors.Colors;
                },
            };
        }
    }
}
