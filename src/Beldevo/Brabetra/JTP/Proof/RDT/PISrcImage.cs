/*
 * Adds an RDT filter at ordinal 16 that fills in the source image of an RDT item. It looks up the
 * TIFF page for the item and uses the item's string index as the key to one file of that page. It
 * opens the file through the registered dot-file handler on the RDTHold's COM host. It then copies
 * the file's size and resolution and opens a read stream as the source image before calling the
 * base Param.
 */
using System;

using Beldevo.Collections;
using Beldevo.Color;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 源图像插件
    /// </summary>
    [Serializable]
    public class PISrcImage: IPlugin, IPluginInit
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
                get { return 16; }
            }

            override public void Param(IWorkItem item, ContextDict ctx, ref RDTItem param)
            {
                ITiffPage page = item.FindDocData<ITiffPage>();
                // The item's string index selects which entry of the TIFF page is opened.
                string key = item.IndexOf<string>();
                RDTHold hold = ctx.Find<RDTHold>();
                IDotFileOpen file = Open(page[key].PathName, hold);

                Beldevo.RIP.Local.DotDataInfo dotInfo = file.DotInfo();

                param.SrcWidth = dotInfo.Width;
                param.SrcHeight = dotInfo.Height;
                param.SrcResX = dotInfo.fResX;
                param.SrcResY = dotInfo.fResY;

                // The read stream becomes SrcImg in the RDT item, which goes on to the base Param.
                param.SrcImg = file.OpenRead2();
                base.Param(item, ctx, ref param);
            }

            private IDotFileOpen Open(string pathName, RDTHold hold)
            {
                // The handler is found through the extension point's service registry, not created
                // here.
                IDotFileHandler handle = ExtPoint.Services.Find<IDotFileHandler>();
                return handle.Open(pathName, hold.COMHost);
            }
        }

        #endregion
    }
}
