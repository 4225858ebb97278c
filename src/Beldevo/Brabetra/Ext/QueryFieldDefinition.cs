/*
 * Two match targets, FieldName as 0 and PropertyName as 1.
 */
namespace Beldevo.Brabetra.Ext
{
    public enum TypeMatch
    {
        FieldName = 0,
        PropertyName
    }
}
