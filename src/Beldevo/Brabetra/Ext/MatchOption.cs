/*
 * Six comparison modes for integers, with implicit values 0 through 5.
 */
namespace Beldevo.Brabetra.Ext
{
    public enum IntCompare
    {
        LessThan,
        LessAndEquals,
        EqualTo,
        MoreThan,
        MoreAndEquals,
        Multiple
    }
}
