/*
 * Integer order values for wrap steps, from JDF (-10) up to Process (20).
 */
namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    public class WrapOrder
    {
        public const int JDF = -10;
        public const int DivRunlist = 0;
        public const int DivColors = 10;
        public const int Process = 20;
    }
}
