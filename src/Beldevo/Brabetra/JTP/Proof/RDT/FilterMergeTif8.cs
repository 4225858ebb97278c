/*
 * Collects the temporary image that an RDT colour work writes and hands it to the colour merge.
 * Init connects a handler for RDTDstFileArgs. The handler builds a one-plate TiffPage for the
 * work's colour, reads the image properties from the written file, and announces the page with
 * ColorReadyArgs. It then passes the page to the ColorSync that the work carries as its origin.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.JTP.Proof.RDT;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;
using System;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 8色TIFF颜色合并过滤参与器
    /// </summary>
    public class FilterMergeTiff8 : RDTFilter
    {
        public override int Ordinal
        {
            get { return 64; }
        }
        public override void Init(IWorkItem item, ContextDict ctx)
        {
            ctx.Connect<RDTDstFileArgs>((o, args) =>
            {// 临时图像输出
                ColorSync sync = (ColorSync)item.Origin;
                var color = DivideHelper.IndexOf<string>(item);
                var page = new TiffPage();
                page.AddPlate(PlateFile.New(color, args.PathName));
                page.Property = ReadTiffProp(args.PathName, ctx);
                ctx.Fire(new ColorReadyArgs() { Tiff=page});
                sync.Complete(page);
            });
            base.Init(item, ctx);
        }

        /// <summary>
        /// Opens the file through the dot-file service using the RDT hold's COM host. Bit depth,
        /// width and height are narrowed to int; the resolutions are copied unchanged.
        /// </summary>
        private ImageProperty ReadTiffProp(string file, ContextDict ctx)
        {
            var hold = ctx.Find<RDTHold>();
            var servs = ExtPoint.Services;
            var dotFileSvr = servs.Find<Brabetra.IDotFileHandler>();
            var dot = dotFileSvr.AssertOpen(file, hold.COMHost);
            var info = dot.DotInfo();
            return new ImageProperty()
            {
                BitPC = (int)info.BitPC,
                Width = (int)info.Width,
                Height = (int)info.Height,
                ResX = info.fResX,
                ResY = info.fResY
            };
        }
    }
}
