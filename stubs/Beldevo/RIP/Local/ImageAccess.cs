// Stand-in for the native dot-file image access of the RIP (Beldevo.RIP.Local COM interop:
// IImageAccess2, DotDataInfo(2)): the contracts the server's dot-file handlers call.
namespace Beldevo.RIP.Local
{
    public struct DotDataInfo
    {
        public uint Width;
        public uint Height;
        public uint BitPC;
        public float fResX;
        public float fResY;
    }

    public struct DotDataInfo2
    {
        public uint Width;
        public uint Height;
        public uint BitPC;
        public float fResX;
        public float fResY;
        public string ColorName;
    }

    public interface IImageAccess2
    {
        object ReadDot();
        DotDataInfo DotInfo();
        DotDataInfo2 DotInfo2();
        void RectOut(object dst, int[] rect);
        int PEPFile { get; }
    }
}
