/*
 * Adds nothing to BasePdfMessage; it only gives those three fields a separate type.
 */
namespace FenneTec.Entities
{
    public class BgAttach : BasePdfMessage { }
}
