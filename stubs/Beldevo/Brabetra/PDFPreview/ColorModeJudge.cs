// Stand-in for the preview's colour-mode judge (the COM class F3EC686B-F08B-44E9-8877-8AE415ED9617 the
// normaliser's protocol wraps around a preview page bitmap, OperNorm.IColorModeJudge): a page bitmap
// that hands each call on to the next one and judges from what the RIP writes whether the page is grey
// ('G': ink on the black pane only, or none) or coloured ('C').
using System;
using System.Runtime.InteropServices;
using Beldevo.Brabetra.JTP.Norm;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra.PDFPreview
{
    [ComVisible(true)]
    [Guid("F3EC686B-F08B-44E9-8877-8AE415ED9617")]
    public class ColorModeJudgeClass : IRipPageBmp, OperNorm.IColorModeJudge
    {
        private IRipPageBmp _next;
        private uint _pitch;
        private string _pane;
        private bool _colour;

        public void SetNext(object pNext)
        {
            _next = (IRipPageBmp)pNext;
        }

        public byte GetColorMode()
        {
            return (byte)(_colour ? 'C' : 'G');
        }

        public int InitPage(ref PageBmpInfo info)
        {
            _pitch = info.Width * info.BitPC / 8;
            return _next.InitPage(ref info);
        }

        public int InitPane(string name)
        {
            _pane = name;
            return _next.InitPane(name);
        }

        public int UninitPane(string name)
        {
            return _next.UninitPane(name);
        }

        public int UninitPage(int pageNo)
        {
            return _next.UninitPage(pageNo);
        }

        public unsafe int Write(ref PageBmpBlock block)
        {
            if (!_colour && !string.Equals(_pane, "Black", StringComparison.OrdinalIgnoreCase))
            {
                for (uint i = 0; i < block.Lines * _pitch && !_colour; i++)
                    _colour = block.Buffer[i] != 0;
            }
            return _next.Write(ref block);
        }

        public void Dispose()
        {
            _next.Dispose();
        }
    }
}
