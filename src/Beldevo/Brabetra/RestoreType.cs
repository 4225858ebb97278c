/*
 * Restore modes; only BackUp and DoProof carry a StringValueAttribute text.
 */
namespace Beldevo.Brabetra
{
    public enum RestoreEnum
    {
        Ticket,
        [StringValueAttribute("backup")]
        BackUp,
        [StringValueAttribute("doproof")]
        DoProof,
        ProofTicket,
        CreateProof
    }
}
