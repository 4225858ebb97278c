/*
 * Adds an RDT filter, ordered at -31 next to -32 of the initial filter. Before the base Param
 * runs, it copies resolution, rotation, zoom, smoothing, negative and pattern-mask settings from
 * the step's RDTParam into the RDT item. It also picks a colour plane from the item's division
 * index.
 */
using System;

using Beldevo.Color;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 狭义RDT参数插件
    /// </summary>
    [Serializable]
    public class PIRDTParam : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), new Filter());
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

        #endregion

        #region FILTER

        class Filter : RDTFilter
        {
            override public int Ordinal
            {
                get { return -31; }
            }
            override public void Param(IWorkItem item, ContextDict ctx, ref RDTItem param)
            {
                ContextDict dict = item.StepDict();
                RDTParam rp = dict.Find<RDTParam>();

                param.DstResX = rp.DstResX;
                param.DstResY = rp.DstResY;
                param.bChangeResOnly = rp.bChangeResOnly;
                param.iRotateAngle = rp.iRotateAngle;
                // Zoom values are multiplied by ten on the way in; for example, 150 becomes 1500.
                param.iZoomInX = rp.iZoomInX * 10;
                param.iZoomInY = rp.iZoomInY * 10;
                param.iSmoothMode = rp.iSmoothMode;
                param.iNegtive = rp.iNegtive;
                param.RemovePatternMask = rp.RemovePatternMask;

                // The item's division index is matched against the CMYK name list to choose the
                // plane.
                string index = DivideHelper.IndexOf<string>(item);

                string[] names=Beldevo.Brabetra.NameConst.NameCMYK();
                // The default is 4, used when the index matches no name. If it equals names[2],
                // the plane becomes 2.
                param.iColorPlan = 4;
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == index)
                    {
                        param.iColorPlan = i;
                        break;
                    }
                }

                base.Param(item, ctx, ref param);
            }

        }
        #endregion
    }
}
