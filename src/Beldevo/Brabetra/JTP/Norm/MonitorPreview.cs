/*
 * Reports the pages of an ordered document adapter to IOperNorm.PageReady strictly in index order,
 * then raises OnOPOver once every page is out. A page is reportable when the adapter says it is
 * ready and either ItemCompleted has recorded its preview or the chaos work item watched through
 * MonitorChaos has completed. Report passes can start from ItemCompleted, Chaos_Status or the
 * adapter's Available event, and _index doubles as a claim so only one pass walks pages at a time.
 * MonitorNoPreview runs the same walk but needs only readiness and never finishes.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.Brabetra.PDFPreview;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process.RIP;
using Beldevo.RIP;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class MonitorPreview
    {
        PreviewParam _param;//预览参数
        /// <summary>
        /// Next page to report. It is -1 while a pass owns the walk and stays -1 after the final
        /// report, so later calls return at once.
        /// </summary>
        int _index;//未完成
        /// <summary>
        /// Doc items whose preview finished. Through Map it is also the lock object guarding _index
        /// and _chaosComplete.
        /// </summary>
        System.Collections.Generic.Dictionary<Beldevo.Workflow.Document.IDocItem, bool> _complete;
        bool _chaosComplete = false;
        public IDocAdapter Ordered;

        public event EventHandler<NormOPOver> OnOPOver;

        public MonitorPreview(PreviewParam param)
        {
            _param = param;
            _complete = new System.Collections.Generic.Dictionary<Beldevo.Workflow.Document.IDocItem, bool>();
        }

        System.Collections.Generic.Dictionary<Beldevo.Workflow.Document.IDocItem, bool> Map
        {
            get { return _complete; }
        }

        //监视已排序的文件队列
        public void MonitorOrdered(IDocAdapter doc)
        {
            Ordered = doc;
            doc.Available += Ordered_Available;
            Report(doc);//AddIn模式下不能保证doc的Available还未订阅么。
        }

        //监视并行的文件队列
        public void MonitorChaos(IWorkItem item)
        {
            item.StatusChanged += Chaos_Status;
        }

        void Chaos_Status(IWorkItem item, ItemStatusChangedArgs args)
        {
            if (args.Changed.IsCompleted())
            {
                lock (Map) _chaosComplete = true;
                if (Ordered != null) Report(Ordered);
            }
        }

        void Ordered_Available(object sender, DocItemAvailArgs e)
        {
            // Only the null-argument notification starts a pass; per-item notifications are
            // ignored here.
            if (e == null)
            {
                Report(Ordered);
            }
        }
        
        bool ReadyReport(IDocAdapter doc, int inx)
        {
            // Example: while the chaos item is not complete, page 2 waits until ItemCompleted has
            // put doc[2] into Map, even if the adapter already reports it ready.
            return doc.IsReady(inx) && (_chaosComplete || Map.ContainsKey(doc[inx]));
        }

        void Report(IDocAdapter doc)
        {
            int index;
            lock (Map)
            {
                if (_index < 0)
                    return;//监视abort退出？
                index = _index;
                _index = -1;
            }

            IJobRes job = (IJobRes)_param.Oper;//job前面pipeline中初始化过了
            while (true)
            {
                lock (Map)
                {
                    // A page that is not ready hands the claim back by restoring _index. The walk
                    // ends for good only when the chaos item is complete, the adapter is completed
                    // and index has reached doc.Count. Example: with 3 pages, once index 3 is not
                    // ready, Count 3 > 3 fails, _index becomes -1 and OnOPOver fires.
                    if (!ReadyReport(doc, index))
                    {
                        _index = index;
                        if (!_chaosComplete)
                            return;
                        if (!doc.Completed)
                            return;
                        if (doc.Count > index)
                            return;
                        _index = -1;
                        break;
                    }
                }
                _param.OperNorm.PageReady(index, doc[index]);
                ++index;
            }

            if (OnOPOver != null)
            {
                NormOPOver eArgs = new NormOPOver();
                eArgs.OperNorm = _param.OperNorm;
                OnOPOver(_param.Oper, eArgs);
            }
        }

        public void ItemCompleted(IWorkItem item)
        {
            lock (Map)
            {
                Map[(IDocItem)item.Origin] = true;
            }

            if (Ordered == null)
                return;

            //报告完成页数
            Report(Ordered);//儿里采用chaos报出完成情况，不再消息报告。	

            //生成预览页数概括
            _param.Meter.Progress(Map.Count, Ordered.Count);
        }
    }

    /// <summary>
    /// 不生成预览，但触发预览通知
    /// </summary>
    class MonitorNoPreview
    {
        PreviewParam _param;//预览参数
        int _index;//未完成

        void MonitorReady(IDocAdapter doc)
        {
            doc.Available += Item_Available;
            // The first pass right after subscribing catches pages that were ready before the
            // handler was attached.
            Report(doc);
        }

        void Item_Available(object sender, DocItemAvailArgs e)
        {
            IDocAdapter doc = (IDocAdapter)sender;
            Report(doc);
        }

        void Report(IDocAdapter doc)
        {
            int index;
            lock (this)
            {
                if (_index < 0)
                    return;//监视abort退出
                index = _index;
                _index = -1;
            }

            IJobRes job = (IJobRes)_param.Oper;//初始化job
            while (true)
            {
                lock (this)
                {
                    // There is no end condition and no OnOPOver: the walk pauses at the first page
                    // that is not ready and resumes on the next Available event.
                    if (!doc.IsReady(index))
                    {
                        _index = index;
                        return;
                    }
                }
                _param.OperNorm.PageReady(index, doc[index]);
                ++index;
            }
        }

        public static void Monitor(IDocAdapter doc, PreviewParam param)
        {
            MonitorNoPreview monitor = new MonitorNoPreview();
            monitor._param = param;
            monitor.MonitorReady(doc);
        }
    }
}
