/*
 * Names four output kinds, numbered 0 to 3 in declaration order.
 */
namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    public enum LimitType
    {
        RIPProof,
        RDTProof,
        ColorPrint,
        GrayPrint
    }
}
