/*
 * Fills the inkjet print parameter set for each work item. PIPrintDeviceParam registers itself as
 * a plug-in and, when the host starts, chains a Filter into the IJP filters. That filter reads
 * PrintDeviceParam, PrinterParam and the TIFF page for the item, then writes resolution, media
 * size, paper settings, device name, margins, source rectangle and separation number into the
 * PrintItem before calling the base filter. DeviceSelector creates the parameter set and tells it
 * whether the print page controller sees this item as the start of a print page. JDFExtension
 * converts pixel counts to inches or millimetres.
 */
using System;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    class DeviceSelector : IDeviceSelector
    {
        #region IDeviceSelector Members

        public Beldevo.Color.IJP.IParamAccess Select(IJPHold hold, IWorkItem item, ContextDict ctx)
        {
            var task = item as IDividedWorkItem;
            // The default passed to CreateParamSet2 is always 0 here.
            var getDef = 0u;

            return hold.IJP.ComFace.CreateParamSet2(
                getDef, item.StepDict().Find<PrintPageController>().IsPrintPageStart(task));
        }

        #endregion
    }

    public static class JDFExtension
    {
        /// <summary>
        /// For example, 600 pixels at 300 dpi is 2 inches.
        /// </summary>
        public static float Pixel2Inch(this int pixels, float dpi)
        {
            return pixels / dpi;
        }

        /// <summary>
        /// Continuing the example, 2 inches times 25.4 is 50.8 mm.
        /// </summary>
        public static float Pixel2MM(this int pixels, float dpi)
        {
            return Pixel2Inch(pixels, dpi) * 25.4f;
        }
    }

    [Serializable]
    public class PIPrintDeviceParam : IPlugin, IPluginInit
    {
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            // The filter is chained only when the host raises Starting, so it takes no part before
            // that.
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                FilterChain.Chain<IIJPFilter>(
                    filters,
                    new Filter());
            };
        }

        /// <summary>
        /// Returns the position of the first name in NameCMYK that exactly matches color
        /// (case-sensitive). An unknown name returns the list's length, one past the last index.
        /// </summary>
        static int ColorInx(string color)
        {
            int start = 0;
            foreach (var s in PIOrderSepList.NameCMYK())
            {
                if (string.Compare(s, color) == 0)
                    break;
                ++start;
            }
            return start;
        }
        public void Shutdown(IProcessHost host)
        {
        }

        #endregion

        #region IPlugin 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
        #region IJPFilter
        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -8;
                }
            }
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                base.Init0(item, ctx);
            }
            public override void Init(IWorkItem item, ContextDict ctx, ref Beldevo.Color.IJP.PrintItem param)
            {
                // Every setting below comes from the step dictionary, so the wrappers that store
                // PrintDeviceParam and PrinterParam must have run for this item first.
                var dict = item.StepDict();
                var dparam = dict.Find<PrintDeviceParam>();
                var task = dict.Find<OperItem>();

                // 设置通用分辨率、页面介质尺寸
                param.param.SetFloatPair((ParamIndex)IjpInt.ImagingResX, dparam.ResInfo[0], dparam.ResInfo[1]);
                param.param.SetFloatPair((ParamIndex)IjpInt.MediaX, dparam.MeidaInfo[0], dparam.MeidaInfo[1]);

                // 2012 / 5 / 29
                // 必须重新设置此项。装纸默认为不进行纸张匹配。
                param.param.SetInt32((ParamIndex)IjpInt.JobMatchingOption,
                    dparam.nPaperSizeIndex);
                param.param.SetInt32((ParamIndex)IjpInt.DisableOutPaper,
                    dparam.DisableOutPaper ? 1 : 0);
                param.param.SetInt32((ParamIndex)IjpInt.FMResolution, dparam.nBitFM);
                param.param.SetInt32((ParamIndex)IjpInt.InkUsingPercentage, dparam.nInkType);
                // The paper name is the template tag only when UseTpl is set; otherwise an empty
                // name with length 0 is written.
                if (dparam.UseTpl)
                    param.param.SetStringInt((uint)IjpInt.PaperName,
                        dparam.strPaperTag,
                        dparam.strPaperTag.Length);
                else
                {
                    param.param.SetStringInt((uint)IjpInt.PaperName,
                        string.Empty,
                        string.Empty.Length);
                }

                // 设置DeviceName
                var printerParam = dict.Find<JDF.PrinterParam>();
                param.param.SetString((ParamIndex)IjpInt.DeviceName, printerParam.DeviceName);

                var centerAcrossFlag = dparam.strCenterAcross;
                var page = ExecHelper.DocItemData<ITiffPage>(item);
                // fBlank holds margins in points, and the margin parameters are written in
                // millimetres.
                float blankLeft = dparam.fBlank[0].Point2MM(),
                    blankTop = dparam.fBlank[1].Point2MM();
                var isSpecial = false;
                // "Both" (any case) centres the page on the media. For example, 210 mm media and a
                // 2480-pixel page at 600 dpi (about 104.99 mm) give a left margin of about 52.5
                // mm.
                if (string.Compare(centerAcrossFlag, "Both", true) == 0)
                {
                    blankLeft = (dparam.MeidaInfo[0] - JDFExtension.Pixel2MM(page.Width, dparam.ResInfo[0])) / 2;
                    blankTop = (dparam.MeidaInfo[1] - JDFExtension.Pixel2MM(page.Height, dparam.ResInfo[1])) / 2;
                    isSpecial = true;
                }
                var sep = item as IDividedWorkItem;

                // An overlap tile sends only its rectangle of the page to the printer, starting at
                // the tile's pixel offset.
                if (sep.DivideIndex is OverlapIndex)
                {
                    // 如果印在物理页的左上角，页面左边距fPrintAreaMM为0，印在右下角，页边距fPrintAreaMM为tplwidth * 100/resx
                    var index = (OverlapIndex)sep.DivideIndex;
                    var xOffsetPixel = index.PosX;
                    var yOffsetPixel = index.PosY;
                    if (isSpecial) // 横向或者纵向通铺打印,2007adobe物理页面是居中对齐，需要特殊处理
                    {
                        // With a single tile, a negative centring margin (the page wider than the
                        // media) is moved into the source offset instead.
                        if (index.TotalOverlapCount == 1)
                        {
                            xOffsetPixel += (-blankLeft).MM2Pixel(dparam.ResInfo[0]);
                            yOffsetPixel += (-blankTop).MM2Pixel(dparam.ResInfo[1]);

                            // Rounds up to a multiple of 32: 100 becomes 128, 0 stays 0, and -20
                            // becomes 0.
                            xOffsetPixel = (xOffsetPixel + 31) & (~31);
                            yOffsetPixel = (yOffsetPixel + 31) & (~31);

                            // A positive offset has absorbed the margin, so the margin drops to 0;
                            // otherwise the offset is clamped to 0 and the margin is kept.
                            if (xOffsetPixel > 0)
                                blankLeft = 0;
                            else
                                xOffsetPixel = 0;

                            if (yOffsetPixel > 0)
                                blankTop = 0;
                            else
                                yOffsetPixel = 0;
                        }
                        else
                        {
                            // With several tiles, the centring is not moved into the offset;
                            // negative margins are just clamped to 0.
                            if (blankLeft < 0)
                                blankLeft = 0;
                            if (blankTop < 0)
                                blankTop = 0;
                        }
                    }
                    param.param.SetInt32Pair((ParamIndex)IjpInt.SrcXY, xOffsetPixel, yOffsetPixel);
                    param.param.SetInt32Pair((ParamIndex)IjpInt.ModifyXY, index.Width, index.Height);
                    // Steps up to the parent, so the spot-colour check below looks at the
                    // separation level above the tile.
                    sep = sep.Parent as IDividedWorkItem;
                }
                else
                {
                    // Items that are not overlap tiles print the whole page from its origin.
                    param.param.SetInt32Pair((ParamIndex)IjpInt.SrcXY, 0, 0);
                    param.param.SetInt32Pair((ParamIndex)IjpInt.ModifyXY, page.Width, page.Height);
                }

                // Written after the overlap branch, because that branch may zero either margin.
                param.param.SetFloatPair(
                    (ParamIndex)IjpInt.ImagingMarginXY,
                    blankLeft, blankTop);

                // 专色
                if (sep.DivideIndex is SpotIndex)
                {
                    var index = (SpotIndex)sep.DivideIndex;
                    //Sep仍然走C Y M K K的方式输出，
                    param.param.SetInt32((ParamIndex)IjpInt.SepNo, PIPrintDeviceParam.ColorInx(index.SpotName));
                }
                else
                {
                    // Anything that is not a spot separation prints as separation 0.
                    param.param.SetInt32((ParamIndex)IjpInt.SepNo, 0);
                }

                // The base filter runs last, after every parameter above has been set.
                base.Init(item, ctx, ref param);

            }
        }
        #endregion

    }

}
