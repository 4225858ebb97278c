/*
 * Contract for an opened dot file: its path, two read calls, data info, rectangular output and the
 * PEPFile value.
 */
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra
{
    public interface IDotFileOpen
    {
        string PathName { get; }

        object OpenRead();

        DotDataInfo DotInfo();

        object OpenRead2();

        void RectOut(object dst, int[] rect);

        int PEPFile();

        DotDataInfo2 DotInfo2();
    }
}
