using System;
using System.Diagnostics;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// 喷墨打印插件的公共部分: 主机启动时在打印过滤链上加入本插件的过滤器
    /// </summary>
    [Serializable]
    public abstract class IJPPlugin : IPlugin, IPluginInit
    {
        protected abstract IJPFilter Filter();

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain<IIJPFilter>(host.Filters(), Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    /// <summary>
    /// 其它参数: 打印的作业名(工作项的标题)
    /// </summary>
    [Serializable]
    public class PIOtherParam : IJPPlugin
    {
        class OtherFilter : IJPFilter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                param.param.SetString(ParamIndex.DEVICE_PARAM_INDEX_JobName, item.Caption);
                base.Init(item, ctx, ref param);
            }
        }

        protected override IJPFilter Filter()
        {
            return new OtherFilter();
        }
    }

    /// <summary>
    /// Canon 打印接口的高级参数(AdvancedParamForCanon)
    /// </summary>
    [Serializable]
    public class PIAdvParamForCanon : IJPPlugin
    {
        class CanonFilter : IJPFilter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                ContextDict dict = item.StepDict();
                if (dict.Exist<AdvancedParamForCanon>())
                {
                    AdvancedParamForCanon canon = dict.Find<AdvancedParamForCanon>();
                    param.param.SetInt32(ParamIndex.PaperPath, Convert.ToInt32(!canon.NotRoll));
                    param.param.SetInt32(ParamIndex.AutoCut, Convert.ToInt32(canon.AutoCut));
                    param.param.SetInt32(ParamIndex.InkType, canon.InkType);
                    param.param.SetInt32(ParamIndex.BkInkType, canon.BKInkType);
                    param.param.SetInt32(ParamIndex.MediaType, canon.MediaType);
                    param.param.SetString(ParamIndex.MediaString, canon.MediaString);
                    param.param.SetInt32(ParamIndex.PrintQuality, canon.PrintQuality);
                }
                base.Init(item, ctx, ref param);
            }
        }

        protected override IJPFilter Filter()
        {
            return new CanonFilter();
        }
    }

    /// <summary>
    /// HP 打印接口的高级参数(AdvancedParamForHP)
    /// </summary>
    [Serializable]
    public class PIAdvParamForHP : IJPPlugin
    {
        class HPFilter : IJPFilter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                ContextDict dict = item.StepDict();
                if (dict.Exist<AdvancedParamForHP>())
                {
                    AdvancedParamForHP hp = dict.Find<AdvancedParamForHP>();
                    param.param.SetInt32(ParamIndex.PaperPath, hp.PapaerPath);
                    param.param.SetInt32(ParamIndex.AutoCut, Convert.ToInt32(hp.AutoCut));
                    param.param.SetInt32(ParamIndex.MediaType, hp.MediaType);
                    param.param.SetString(ParamIndex.MediaString, hp.MediaString);
                    param.param.SetInt32(ParamIndex.PrintQuality, hp.PrintQuality);
                }
                base.Init(item, ctx, ref param);
            }
        }

        protected override IJPFilter Filter()
        {
            return new HPFilter();
        }
    }

    /// <summary>
    /// Laserjet 打印接口的高级参数(没有可设的项)
    /// </summary>
    [Serializable]
    public struct AdvancedParamForLaserjet
    {
    }

    /// <summary>
    /// 打印参数的记录: 每次打印的标题、分色与幅面写入主机的跟踪
    /// </summary>
    [Serializable]
    public class PILogParam : IJPPlugin
    {
        class LogFilter : IJPFilter
        {
            public override int Ordinal
            {
                get { return 32; }
            }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                base.Init(item, ctx, ref param);
                var trace = ctx.Find<IJPHold>().Host.FindTrace();
                if (trace != null)
                {
                    trace.TraceInfoSafe("Print {0}: {1} [{2}] {3}x{4} {5}bit", item.Caption, param.SrcPath,
                        string.Join(",", param.SepList ?? new string[0]), param.WidthInPixel, param.HeightInPixel, param.BitPC);
                }
            }
        }

        protected override IJPFilter Filter()
        {
            return new LogFilter();
        }
    }

    /// <summary>
    /// 打印的跟踪: 打印异常写入主机的跟踪
    /// </summary>
    [Serializable]
    public class PITracePrint : IJPPlugin
    {
        class TraceFilter : IJPFilter
        {
            public override int Ordinal
            {
                get { return -37; }
            }

            public override void Finish(IWorkItem item, ContextDict ctx)
            {
                Trace(ctx, TraceEventType.Information, "{0}: printed", item.Caption);
                base.Finish(item, ctx);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                Trace(ctx, TraceEventType.Error, "{0}\n{1}", item.Caption, exp);
                base.Broken(item, ctx, exp);
            }

            static void Trace(ContextDict ctx, TraceEventType type, string format, params object[] args)
            {
                var trace = ctx.Find<IJPHold>().Host.FindTrace();
                if (trace != null)
                    trace.TraceSafe(type, format, args);
            }
        }

        protected override IJPFilter Filter()
        {
            return new TraceFilter();
        }
    }
}
