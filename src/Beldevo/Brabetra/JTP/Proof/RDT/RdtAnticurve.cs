/*
 * Registers a plugin that installs the WrapAntiCurve input wrapper and, when the host starts,
 * chains an RDT filter at ordinal 23. After the base RDT step has filled the item, the filter
 * looks up the TIFF page path for the item's index in the step's AntiCurveMap. When a curve exists
 * for that path, it runs the destination image through an image-utility COM object hosted on the
 * context's RDTHold; pages without a curve pass through unchanged.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;
using Beldevo.Color;
using Beldevo.RIP.Local;
using Beldevo.Interop;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public class PIAntiCurve : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            // 添加到 [Starting] 事件执行链条
            host.Starting += (o, a) =>
                {
                    FilterChain.Chain(host.Filters(), new PIAntiCurve.Filter());
                };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            // 安装活动接收器
            site.RegisterActSink(this);

            // 设置过滤器链条前端的滤镜
            FilterChain.InstallFilter<IWrapInputV, WrapAntiCurve>(site);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get { return 23; }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref RDTItem param)
            {
                // Runs first, so the curve is applied to the DstImg that the base step leaves in
                // param.
                base.Param(item, ctx, ref param);

                var doc = item.FindDocData<Beldevo.Workflow.Document.ITiffPage>();
                var index = item.IndexOf<string>();
                var file = doc[index].PathName;

                var data = item.StepDict().Find<AntiCurveMap>().Map;
                byte[] curve;

                // The lookup key is the page's PathName string exactly as stored on the document.
                if (data.TryGetValue(file, out curve))
                {
                    var sync = ctx.Find<RDTHold>();
                    var utils = (IImageUtils)COMActivator.HostCOM<ImageUtilsClass>( sync.COMHost);

                    // The tuned image is written back through the ref parameter in place of the
                    // original DstImg.
                    param.DstImg = utils.Tune8bDotSave(param.DstImg, curve);
                }
            }
        }
    }
}
