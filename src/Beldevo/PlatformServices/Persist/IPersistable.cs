/*
 * Gives an object a settable IPersist handle that links it to persistence.
 */
#region Using directives


#endregion

namespace Beldevo.PlatformServices.Persist
{
    // Persistable interface
    public interface IPersistable
    {
        IPersist Persist { get; set; }
    }
}
