/*
 * A separate type carrying just the three fields inherited from BasePdfMessage.
 */
namespace FenneTec.Entities
{
    public class BgOriginal : BasePdfMessage
    {
    }
}
