using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen.JDF;
using Beldevo.Brabetra.JTP.Screen.Workflow;
using Beldevo.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 一次加网的工作: 工作项、其工艺与版面
    /// </summary>
    public interface IRipWorkInfo
    {
        IWorkItem Work { get; }
        OperItem Oper { get; }
        ISheetFace Face { get; }

        /// <summary>工作项(Work)</summary>
        IWorkItem Item { get; }

        /// <summary>版面(Face)</summary>
        ISheetFace Sheet { get; }

        /// <summary>是否预分色版面的一个分色(DividePresep 切分而来: 序号为分色名)</summary>
        bool isPresep { get; }
    }

    public class RipWorkInfo : IRipWorkInfo
    {
        public RipWorkInfo(IWorkItem item)
        {
            Work = item;
            Oper = (OperItem)item.Ancestor().Origin;
            var doc = item.FindOrigin<IDocItem>();
            Face = doc == null ? null : doc.ItemData as ISheetFace;
        }

        public IWorkItem Work { get; private set; }
        public OperItem Oper { get; private set; }
        public ISheetFace Face { get; private set; }

        public IWorkItem Item
        {
            get { return Work; }
        }

        public ISheetFace Sheet
        {
            get { return Face; }
        }

        public bool isPresep
        {
            get
            {
                var div = Work as IDividedWorkItem;
                return div != null && div.DivideIndex is string;
            }
        }
    }

    /// <summary>
    /// RIP 插件的公共部分: 主机启动时在 RIP 过滤链上加入本插件的过滤器, 它为每次加网加入参与者
    /// </summary>
    [Serializable]
    public abstract class RipPlugin : IPlugin, IPluginInit
    {
        protected virtual int FilterOrdinal
        {
            get { return 0; }
        }

        /// <summary>加网开始前(参与者建立之前)准备上下文</summary>
        protected virtual void Prepare(RipHold rip, IWorkItem item, ContextDict context)
        {
        }

        /// <summary>本次加网的参与者, 没有则为 null</summary>
        protected abstract IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context);

        public virtual void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), (IRipFilter)new Filter { Plugin = this });
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public virtual void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        [Serializable]
        class Filter : RipFilter
        {
            public RipPlugin Plugin;

            public override int Ordinal
            {
                get { return Plugin.FilterOrdinal; }
            }

            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                Plugin.Prepare(rip, item, context);
                var next = base.Init(rip, item, context);
                var participant = Plugin.Participant(rip, item, context);
                return participant == null ? next : FilterChain.Chain(next, participant);
            }
        }

        /// <summary>参与者: 各阶段调用给定的动作, 再交给下一个</summary>
        protected class Step : RipParticipant
        {
            public int Order;
            public Action<ContextDict> Build;
            public RipParamCall Param;
            public Action<ContextDict, int> Post;
            public Action<ContextDict, Exception> Fail;

            public delegate void RipParamCall(ContextDict context, ref RipItem item);

            public override int Ordinal
            {
                get { return Order; }
            }

            public override void BuildContext(ContextDict context)
            {
                if (Build != null)
                    Build(context);
                base.BuildContext(context);
            }

            public override void RipParam(ContextDict context, ref RipItem item)
            {
                if (Param != null)
                    Param(context, ref item);
                base.RipParam(context, ref item);
            }

            public override void PostRip(ContextDict context, int result)
            {
                base.PostRip(context, result);
                if (Post != null)
                    Post(context, result);
            }

            public override void Broken(ContextDict context, Exception e)
            {
                base.Broken(context, e);
                if (Fail != null)
                    Fail(context, e);
            }
        }
    }

    /// <summary>
    /// RIP 初始化: 工作信息与 RIP 参数(工艺参数的副本)入上下文; 加网结束即完成工作项, 失败则重新加载 RIP
    /// </summary>
    [Serializable]
    public class PIRipInitial : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), (IRipFilter)new Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new PIBrokenWatch());
        }

        public void Uninstall(IPlugSite site)
        {
        }

        [Serializable]
        class Filter : RipFilter
        {
            public override int Ordinal
            {
                get { return -128; }
            }

            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                context[typeof(IRipWorkInfo)] = new RipWorkInfo(item);
                context[typeof(Guid)] = Guid.NewGuid();
                context[typeof(RipDict)] = DictString.CloneDict(item.RipParam().RawDict);
                return FilterChain.Chain(base.Init(rip, item, context), new Participant(item) { Rip = rip });
            }
        }

        /// <summary>加网结束即完成工作项, 失败则重新加载 RIP(给出 RIP 时)</summary>
        public class Participant : RipParticipant
        {
            readonly IWorkItem _item;

            public Participant(IWorkItem item)
            {
                _item = item;
            }

            public RipHold Rip { get; set; }

            public override int Ordinal
            {
                get { return -128; }
            }

            public override void PostRip(ContextDict context, int result)
            {
                base.PostRip(context, result);
                _item.Complete(result);
                if (result != 0 && Rip != null)
                    Rip.Rip.Reload();
            }

            public override void Broken(ContextDict context, Exception e)
            {
                base.Broken(context, e);
                _item.Complete(-1);
                if (Rip != null)
                    Rip.Rip.Reload();
            }
        }
    }

    /// <summary>
    /// RIP 异常的报告
    /// </summary>
    [Serializable]
    public class PIBrokenWatch : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            var work = context.Find<IRipWorkInfo>();
            if (work == null)
                return null;
            return new Step
            {
                Order = -120,
                Fail = (ctx, e) => work.Oper.Report("RIP", string.Format("{0}: {1}", work.Face == null ? null : work.Face.FaceName, e.Message), 2),
            };
        }
    }

    /// <summary>
    /// 版面入票据: RIP 参数的 /Sheet
    /// </summary>
    [Serializable]
    public class PISheetDict : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = -64,
                Build = ctx =>
                {
                    var dict = ctx.RipDict();
                    dict[RipDictKey.Sheet] = TicketJDF.SheetDict(ctx.Find<IRipWorkInfo>().Face);
                },
            };
        }
    }

    /// <summary>
    /// RIP 的消息与失败报告给工艺
    /// </summary>
    [Serializable]
    public class PIReport : RipPlugin
    {
        class Callback : IRipCallback
        {
            public IRipWorkInfo Work;

            public int AutoRotate(float width, float height)
            {
                return 0;
            }

            public void DefineSpot(string spot, float c, float m, float y, float k)
            {
            }

            public void ReportMsg(uint code, string param)
            {
                if (Work != null)
                    Work.Oper.Report("RIP", string.Format("{0}: [{1:x8}] {2}", Work.Face == null ? null : Work.Face.FaceName, code, param), 2);
            }
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            var work = context.Find<IRipWorkInfo>();
            return new Step
            {
                Order = 0x40,
                Param = (ContextDict ctx, ref RipItem param) =>
                {
                    if (param.callBack == null)
                        param.callBack = new Callback { Work = work };
                },
                Post = (ctx, result) =>
                {
                    if (result > 1 && work != null)
                        work.Oper.Report("RIP", string.Format("{0}: RIP failed [{1:x8}]", work.Face == null ? null : work.Face.FaceName, result), 2);
                },
            };
        }
    }
}
