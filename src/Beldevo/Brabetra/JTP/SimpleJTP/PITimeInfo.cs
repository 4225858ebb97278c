using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 处理时间信息: 每个工作项处理完后, 向作业报告其开始时间与用时
    /// </summary>
    [Serializable]
    public class PITimeInfo : IPlugin, IPluginInit
    {
        private class TimeFilter : Filter
        {
            public override int Ordinal
            {
                get { return FilterOrder.Free; }
            }

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                ctx[typeof(PITimeInfo)] = DateTime.Now;
                base.Init(item, ctx);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                IProcCB cb = (IProcCB)ctx[typeof(IProcCB)];
                if (cb != null && ctx.Exist<PITimeInfo>())
                {
                    DateTime start = (DateTime)ctx[typeof(PITimeInfo)];
                    cb.ReportMsg(string.Format(Resource.Time_Info, start.ToString("yyyy-MM-dd HH:mm:ss"),
                        (DateTime.Now - start).TotalSeconds.ToString("0.000")), MessageType.Normal);
                }
                base.Finish(item, ctx, result);
            }
        }

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new TimeFilter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IPluginInit 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
