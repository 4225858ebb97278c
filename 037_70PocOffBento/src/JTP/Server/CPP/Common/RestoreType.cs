namespace Beldevo.Brabetra
{
    public enum RestoreEnum
    {
        [StringValueAttribute("backup")]
        BackUp,
        [StringValueAttribute("doproof")]
        DoProof
    }
}
