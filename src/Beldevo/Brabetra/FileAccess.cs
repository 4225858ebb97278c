/*
 * Adapts an IImageAccess2 to IDotFileOpen by forwarding each call to Image, optionally passing
 * data through converters the caller supplies. Wrap and Wrap2 post-process what ReadDot returns
 * for OpenRead and OpenRead2. WrapDst converts the destination before RectOut. A null converter
 * means the raw object is used.
 */
using System;
using Beldevo.Interop;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra
{
    public class ImageAccessOpen : IDotFileOpen
    {
        public IImageAccess2 Image
        {
            get;
            set;
        }

        public Func<object, object> Wrap
        {
            get;
            set;
        }

        public Func<object, object> Wrap2
        {
            get;
            set;
        }

        public Func<object, object> WrapDst { get; set; }

        public string PathName
        {
            get;
            set;
        }
        public object OpenRead()
        {
            if (Wrap == null)
                return Image.ReadDot();
            else
                return Wrap(Image.ReadDot());
        }

        public DotDataInfo DotInfo()
        {
            return Image.DotInfo();
        }

        public DotDataInfo2 DotInfo2()
        {
            return Image.DotInfo2();
        }

        /// <summary>
        /// Both read methods call the same ReadDot and differ only in which converter they apply.
        /// </summary>
        public object OpenRead2()
        {
            if (Wrap2 == null)
                return Image.ReadDot();
            else
                return Wrap2(Image.ReadDot());
        }
        public void RectOut(object dst, int[] rect)
        {
            // Image writes into the converted destination, not into the caller's object.
            if(WrapDst != null)
                dst = WrapDst(dst);
            Image.RectOut(dst, rect);
        }

        public int PEPFile()
        {
            return Image.PEPFile;
        }
    }
}
