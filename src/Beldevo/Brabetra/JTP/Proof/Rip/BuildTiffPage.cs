/*
 * Wraps the page-dot event chain. When a page starts, a TiffPage describing it is created and
 * handed to a callback before the event goes on to the next handler.
 */
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using System;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    /// <summary>
    /// 分面建立TIFF文件实现
    /// </summary>
    public class BuildTiffPage : PageDotEventsWrap
    {
        private TiffPage _tiff;
        private ContextDict _ctx;
        public BuildTiffPage(RIP.IPageDotEvents next, ContextDict ctx)
            : base(next)
        {
            _ctx = ctx;
        }
        public Action<TiffPage> TiffCreated { private get; set; }
        public override int InitPage(ref Beldevo.RIP.PageBmpInfo2 info, string[] colors, object data)
        {
            // Resolution comes from the device settings as [x, y]. SourceFile starts empty for the
            // callback to fill. TiffCreated must be set, or invoking it throws.
            float[] res = _ctx.RipDict().DeviceDict().ResXY();
            _tiff = new TiffPage()
            {
                SourceFile = String.Empty,
                PageNo = (int)info.LogicPage,
                Property = new ImageProperty()
                {
                    BitPC = (int)info.BitPC,
                    Height = (int)info.Height,
                    Width = (int)info.Width,
                    ResX = res[0],
                    ResY = res[1],
                }
            };
            TiffCreated(_tiff);
            return base.InitPage(ref info, colors, data);
        }
    }
}
