/*
 * Plugs a filter into the IJP filter chain that feeds one image per colour to a multi-feed. At
 * Init the filter copies bit depth, pixel size, colour list and source path from the context's
 * IFeedingProvider into the print parameters. At Init0 it registers an IFeedControl whose callback
 * builds a FeedDotReader over COM utilities hosted by the IJPHold, lets the provider wrap one feed
 * per colour, and runs a multi-feed that aborts with the work item. FeedDotWrap and its subclasses
 * decorate an IFeedDotUtils to shift or scale placement before it reaches the reader.
 * TiffPageDotProvider supplies the images from a TIFF page.
 */
namespace Beldevo.Workflow.Process.IJP
{
    using Beldevo.Color.IJP;
    using Beldevo.FeedDot;
    using Beldevo.RIP.Local;
    using Beldevo.Workflow.Document;
    using System;
    using System.Linq;

    #region 网点 纸版

    /// <summary>
    /// Each colour's image is opened through Open from the path the TIFF page gives for that
    /// colour. It is placed at position 0,0 with a fill height of 0, so both Tiff and Open must be
    /// set before WrapFeed runs.
    /// </summary>
    public class TiffPageDotProvider : IFeedingProvider
    {
        public ITiffPage Tiff { get; set; }
        public Func<string, object> Open { get; set; }

        public void DotProp(out ImageProperty prop)
        {
            prop = Tiff.Property;
        }

        public string[] Colors()
        {
            return Tiff.Colors;
        }

        public object WrapFeed(string color, object next, IFeedDotUtils utils)
        {
            object img = Open(Tiff[color].PathName);
            return utils.PlaceReader(next, img, 0, 0, 0);
        }
    }
    #endregion

    /// <summary>
    /// Forwards every member to Next unchanged. Subclasses override only the calls they alter, so a
    /// chain of wraps always ends in an object that does the work.
    /// </summary>
    public class FeedDotWrap : IFeedDotUtils
    {
        public IFeedDotUtils Next { get; set; }
        public virtual Beldevo.RIP.Local.IImageUtils ImageUtils { get { return Next.ImageUtils; } }
        public virtual Beldevo.FeedDot.IFeedUtils FeedUtils { get { return Next.FeedUtils; } }
        public virtual object ScaleUpReader(int srcX, int srcY, object reader, float scaleX, float scaleY, out int dstX, out int dstY) { return Next.ScaleUpReader(srcX, srcY, reader, scaleX, scaleY, out dstX, out dstY); }
        public virtual object PlaceReader(object next, object reader, int posX, int posY, int nLines) { return Next.PlaceReader(next, reader, posX, posY, nLines); }
        public virtual object PlaceReader2(object next, object reader2, int nStartFillLines, int nLines) { return Next.PlaceReader2(next, reader2, nStartFillLines, nLines); }
    }

    public class FeedDotOffset : FeedDotWrap
    {
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }

        public override object PlaceReader(object next, object reader, int posX, int posY, int nLines)
        {
            // The offsets are added before forwarding: posX 10 with OffsetX 4 reaches Next as 14.
            posX += OffsetX; posY += OffsetY;
            return Next.PlaceReader(next, reader, posX, posY, nLines);
        }
        public override object PlaceReader2(object next, object reader2, int nStartFillLines, int nLines)
        {
            // Line-based placement is not offered through this wrap; calling it throws.
            throw new NotSupportedException("Wrong FilterOrder");
        }
    }

    public class FeedDotScale : FeedDotWrap
    {
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }

        public override object ScaleUpReader(int srcX, int srcY, object reader, float scaleX, float scaleY, out int dstX, out int dstY)
        {
            // Multiplies rather than replaces, so stacked scales compound: an incoming 2 with
            // ScaleX 1.5 asks Next for 3.
            scaleX *= ScaleX; scaleY *= ScaleY;
            return Next.ScaleUpReader(srcX, srcY, reader, scaleX, scaleY, out dstX, out dstY);
        }
        public override object PlaceReader(object next, object reader, int posX, int posY, int nLines)
        {
            int dstX, dstY;
            // The reader is enlarged by this wrap's own factors, starting from 0 and nLines. The
            // resulting height dstY then replaces nLines when placing.
            reader = Next.ScaleUpReader(0, nLines, reader, ScaleX, ScaleY, out dstX, out dstY);

            // Positions are scaled and rounded half up for positive values: posX 3 with ScaleX 2.5
            // gives 7.5 + .5 = 8.
            posX = (int)(posX * ScaleX + .5f);
            posY = (int)(posY * ScaleY + .5f);

            return Next.PlaceReader(next, reader, posX, posY, dstY);
        }
        public override object PlaceReader2(object next, object reader2, int nStartFillLines, int nLines)
        {
            throw new NotSupportedException("Wrong FilterOrder");
        }
    }

    [Serializable]
    public class PIDotProviderFeed : IPlugin, IPluginInit
    {
        class Filter : IJPFilter
        {
            public override int Ordinal { get { return 16; } }

            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                // The control is stored under the IFeedControl type key. Its callback looks up the
                // provider and the IJPHold only when Feed runs, so both may be added to the
                // context after Init0.
                ctx[typeof(IFeedControl)] = new FeedControl
                {
                    Call = (feeds, colors) =>
                    {
                        IFeedingProvider provider = ctx.Find<IFeedingProvider>();
                        IJPHold jphold = ctx.Find<IJPHold>();

                        // Both utilities are COM objects created in the hold's COM host. X
                        // positions default to multiples of 4.
                        FeedDotReader reader = new FeedDotReader
                        {
                            FeedUtils = Interop.COMActivator.HostCOM<FeedUtilsClass>(jphold.COMHost),
                            ImageUtils = Interop.COMActivator.HostCOM<ImageUtilsClass>(jphold.COMHost),
                            RoundX = FeedDotReader.Round4
                        };
                        ImageProperty prop;
                        provider.DotProp(out prop);
                        // One-bit images get x positions rounded to multiples of 32 instead.
                        if (prop.BitPC == 1)
                        {
                            reader.RoundX = FeedDotReader.Round32;
                        }

                        // Colour i is wrapped around feeds[i], so feeds needs at least as many
                        // entries as colours or an IndexOutOfRangeException is thrown. The result
                        // replaces feeds one to one, in colour order.
                        feeds = colors.Select((col, inx) => provider.WrapFeed(col, feeds[inx], reader))
                                      .ToArray();

                        var multi = reader.FeedUtils.MultiFeed();
                        // An abort reported later through StatusChanged sets the multi-feed's
                        // Abort flag. The check just below covers an abort that happened before
                        // this handler was attached.
                        item.StatusChanged += (o, a) =>
                        {
                            if (a.Changed.IsAbort())
                            {
                                multi.Abort = 1;
                            }
                        };
                        if (item.IsAbort()) { multi.Abort = 1; }
                        multi.FeedImage(prop, feeds);
                    }
                };

                base.Init0(item, ctx);
            }
            public override void Init(IWorkItem item, ContextDict ctx, ref Color.IJP.PrintItem param)
            {
                IFeedingProvider tiff = ctx.Find<IFeedingProvider>();
                // Without a feeding provider, the parameters pass to the base filter untouched.
                if (tiff == null)
                {
                    base.Init(item, ctx, ref param);
                    return;
                }

                ImageProperty prop;
                tiff.DotProp(out prop);
                // The provider and context fill in bit depth, pixel size, separation list and
                // source path before the base filter sees param.
                param.BitPC = prop.BitPC;
                param.WidthInPixel = prop.Width;
                param.HeightInPixel = prop.Height;
                param.SepList = tiff.Colors();
                param.SrcPath = ctx.GetSrcPath();

                base.Init(item, ctx, ref param);
            }
        }

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            // A new Filter is chained into the host's filters each time the host raises Starting.
            host.Starting += (o, a) =>
                FilterChain.Chain<IIJPFilter>(host.Filters(), new Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            // The plugin registers itself as the act sink.
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
