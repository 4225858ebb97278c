/*
 * Adjusts page bounding boxes for printing. Each subclass names its limit kind and casts the
 * operator to ISurfaceBoxNotify4Print, which reports a box into a copy of the input. LevelSize,
 * shared by both subclasses, snaps a changed box up to one of three preset width and height pairs.
 */
namespace Beldevo.Brabetra.JTP.Print.Rip {
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.JTP.Proof.Rip;
    using System;

    public abstract class PrintLimitSize {
        /// <summary>
        /// Three rows of width and height in ascending order, used by LevelSize both as thresholds
        /// and as the snapped sizes.
        /// </summary>
        private static Single[,] Sizes = new Single[,] { { 633.54333f, 1010.83466f }, { 932.59845f, 1369.1339f }, { 3685.0393f, 28346.457f } };

        protected PrintLimitSize() {
        }

        public abstract LimitType Type();
        public abstract Single[] LimitSize(IOper oper, Single[] box);

        /// <summary>
        /// Boxes are [x0, y0, x1, y1], and afterBox itself is changed and returned. An axis gets a
        /// level below 4 only if its far edge moved; the larger level wins, so one unmoved axis
        /// leaves the box as it is. Example: width 600 and height 1200, both moved, give a=1 and
        /// b=2, so level is 2. The box then becomes 932.59845 by 1369.1339 from its origin.
        /// </summary>
        public Single[] LevelSize(Single[] beforeBox, Single[] afterBox) {
            var box = afterBox;
            Single width = box[2] - box[0];
            Single height = box[3] - box[1];
            int a = 4;
            int b = 4;
            if (Math.Abs(beforeBox[2] - afterBox[2]) > Single.Epsilon) {

                if (width < Sizes[0, 0])
                    a = 1;
                else if (width < Sizes[1, 0])
                    a = 2;
                else if (width < Sizes[2, 0])
                    a = 3;
            }
            if (Math.Abs(beforeBox[3] - afterBox[3]) > Single.Epsilon) {
                if (height < Sizes[0, 1])
                    b = 1;
                else if (height < Sizes[1, 1])
                    b = 2;
                else if (height < Sizes[2, 1])
                    b = 3;
            }
            int level = a > b ? a : b;
            switch (level) {
                case 1:
                    width = Sizes[0, 0];
                    height = Sizes[0, 1];
                    break;

                case 2:
                    width = Sizes[1, 0];
                    height = Sizes[1, 1];
                    break;

                case 3:
                    width = Sizes[2, 0];
                    height = Sizes[2, 1];
                    break;

                default:
                    break;
            }
            box[2] = box[0] + width;
            box[3] = box[1] + height;
            return box;
        }
    }

    public class ColorPrintLimitSize : PrintLimitSize {
        public override LimitType Type() {
            return LimitType.ColorPrint;
        }

        public override Single[] LimitSize(IOper oper, Single[] box) {
           var opertor = (ISurfaceBoxNotify4Print)oper;
           // The operator writes into a clone, so the caller's array is left as it was.
           var size = (Single[])box.Clone();
           opertor.ReportBBox4Color(size);
           return size;
        }
    }

    public class GrayPrintLimitSize : PrintLimitSize {
        public override LimitType Type() {
            return LimitType.GrayPrint;
        }

        public override Single[] LimitSize(IOper oper, Single[] box) {
            var opertor = (ISurfaceBoxNotify4Print)oper;
            var size = (Single[])box.Clone();
            opertor.ReportBBox(size);
            return size;
        }
    }
}
