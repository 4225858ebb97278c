/*
 * Splits a TIFF page work item into several divided work items when more than one copy is
 * requested. Divide passes over items that are not divided items, items already split by copy or
 * overlap, items without TIFF page data, and single-copy jobs. Other items are either replicated
 * once per copy or, when ganging is on, tiled onto layouts sized to the device print area. Ganging
 * works out how many tiles fit across and down at the image resolution, fills whole layouts, and
 * adds one smaller layout for any leftover copies. It falls back to plain replication when only
 * one tile fits.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// One placement of the page inside a layout, with PosX and PosY in pixels from the layout's
    /// top-left corner.
    /// </summary>
    [Serializable]
    public class TiffPagelet
    {
        public int PosX;
        public int PosY;
        public ITiffPage Page;
    }

    /// <summary>
    /// A ganged sheet: its pixel size, the page's colors, the page's source file as caption, and
    /// the placements it holds.
    /// </summary>
    [Serializable]
    public class TiffLayout
    {
        public int Width;
        public int Height;
        public string[] Colors;
        public string Caption;
        public List<TiffPagelet> Pages;
    }

    [Serializable]
    public class DivideTIFCopy : WrapDivideV
    {
        public override int Ordinal
        {
            get { return 64; }
        }

        protected override IDividedInput Divide(IWorkItem item)
        {
            var write = item as IDividedWorkItem;
            if( write == null )
                return null;
            var divide = write.DivideIndex;
            if( divide is CopyIndex )
                return null;
            if( divide is OverlapIndex )
                return null;
            ITiffPage tiff =
                ExecHelper.DocItemData<ITiffPage>(item);
            if( tiff == null )
                return null;
            ContextDict dict = item.StepDict();
            CopyParam copy = dict.Find<CopyParam>();
            // A single copy needs no dividing, so the item runs undivided.
            if( copy.Copies == 1 )
                return null;
            if( copy.bGanging )
                return Ganging(item, tiff, dict);
            return Replicate(item, ref copy);
        }

        /// <summary>
        /// Makes one CopyIndex per copy, numbered 0 to copies-1, and activates each with the item's
        /// own Origin, so every copy works on the same input.
        /// </summary>
        static IDividedInput Replicate(IWorkItem item, ref CopyParam copy)
        {
            int copies = copy.Copies;

            var actives = Enumerable.Range(0, copies)
                .Select(inx => {
                    CopyIndex div = new CopyIndex
                    {
                        CopyNo = inx,
                        TotalCopy = copies
                    };
                    return DividedWorkV.Activate(
                        item, div, item.Origin);
                })
                .ToArray();

            return new DividedInputListV(item, actives);
        }

        static IDividedInput Ganging(IWorkItem item, ITiffPage tiff,
            ContextDict dict)
        {
            DeviceParam device = dict.Find<DeviceParam>();
            CopyParam copy = dict.Find<CopyParam>();
            float imgResX = tiff.ResX, imgResY = tiff.ResY;
            var area = device.PrintAreaMM;
            // The print area is given in millimetres and the gaps in points; both are turned into
            // pixels at the TIFF's own resolution.
            int devicePixWidth = area[0].MM2Pixel(imgResX);
            int devicePixHeight = area[1].MM2Pixel(imgResY);
            int gapW = copy.Gap[0].Point2Pixel(imgResX);
            int gapH = copy.Gap[1].Point2Pixel(imgResY);
            // Rounds the horizontal gap up to a multiple of 32 pixels, since + binds tighter than
            // &: a gap of 40 becomes (40+31) & ~31 = 64.
            gapW = gapW + 31 & ~31;
            // n tiles fit when n*Width + (n-1)*gap <= area, that is n <= (area+gap)/(Width+gap);
            // for example area 1000, width 300, gap 64 gives 1064/364 = 2 columns. A zero result
            // is raised to 1 so an oversized page still gets one tile.
            int col = (devicePixWidth + gapW) / (tiff.Width + gapW);
            if( col == 0 )
                col = 1;
            int row = (devicePixHeight + gapH) / (tiff.Height + gapH);
            if( row == 0 )
                row = 1;
            // With a single tile per layout, ganging gains nothing.
            if( col < 2 && row < 2 )
                return Replicate(item, ref copy);

            // Full grid in row-major order: tile num sits at row num/col and column num%col.
            var layoffMap = Enumerable.Range(0, col * row)
                .Select(num => {
                    int r = num / col;
                    int c = num % col;
                    return new TiffPagelet{
                        Page = tiff,
                        PosX = c * (tiff.Width + gapW),
                        PosY = r * (tiff.Height + gapH)
                    };
                });

            // Only the gaps between tiles count, not a trailing one: width 300, gap 64 and 2
            // columns give 364*2-64 = 664.
            int layoutW = (tiff.Width + gapW) * col - gapW;
            int layoutH = (tiff.Height + gapH) * row - gapH;

            var layoutMap = Enumerable.Empty<TiffLayout>();
            // For example 7 copies on a 2x2 grid give 1 full layout and 3 leftover copies, so
            // totalPage is 2.
            int cPage = copy.Copies / (col * row);
            int cResPage = copy.Copies % (col * row);
            int totalPage = cPage;
            if( cResPage > 0 )
                totalPage++;
            if( cPage > 0 ) {
                // The grid is built into a list once; Enumerable.Repeat hands that same list
                // instance to every full layout.
                var laypageMap = layoffMap.ToList();
                layoutMap = layoutMap.Concat(Enumerable.Repeat(laypageMap, cPage)
                    .Select((list, inx) => {
                        string source = tiff.SourceFile;
                        return new TiffLayout
                        {
                            Width = layoutW,
                            Height = layoutH,
                            Pages = list,
                            Colors = tiff.Colors,
                            Caption = source
                        };
                    }));
            }
            if( cResPage > 0 ) {
                string source = tiff.SourceFile;
                var lastPageMap = Enumerable.Range(0, cResPage)
                    .Select(num => {
                        int r = num / col;
                        int c = num % col;
                        return new TiffPagelet
                        {
                            Page = tiff,
                            PosX = c * (tiff.Width + gapW),
                            PosY = r * (tiff.Height + gapH)
                        };
                    });
                // Rows for the leftover copies, rounded up: 3 leftovers in 2 columns take 2 rows.
                // The last layout is narrower only when the leftovers fill less than one row.
                int lastRow = (cResPage + col - 1) / col;
                int lastPageH = (tiff.Height + gapH) * lastRow - gapH;
                int lastPageW = layoutW;
                if( cResPage < col )
                    lastPageW = (tiff.Width + gapW) * cResPage - gapW;
                var lastLayout = new TiffLayout{
                    Width = lastPageW,
                    Height = lastPageH,
                    Pages = lastPageMap.ToList(),
                    Colors = tiff.Colors,
                    Caption = source
                };
                layoutMap = layoutMap.Concat(
                    Enumerable.Repeat(lastLayout, 1));
            }

            // Each layout becomes its own work item: CopyNo is the layout's index, TotalCopy is
            // the layout count, and the layout object replaces item.Origin as the input.
            var actives = layoutMap.Select((lay,  i) => {
                CopyIndex div = new CopyIndex
                {
                    CopyNo = i,
                    TotalCopy = totalPage
                };
                return DividedWorkV.Activate(
                    item, div, lay);
            }).ToArray();

            return new DividedInputListV(item, actives);
        }
    }
}
