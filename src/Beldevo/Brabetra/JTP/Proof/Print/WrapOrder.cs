/*
 * Ordering constants for proof print wrap stages, from DeviceParam (-160) to Process (128).
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class WrapOrder
    {
        public const int DeviceParam = -160;
        public const int JDF = -128;
        public const int DivList = 0;
        public const int DivCopy = 64;
        public const int Process = 128;
    }
}
