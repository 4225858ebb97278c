/*
 * Another separate BasePdfMessage type that adds no members of its own.
 */
namespace FenneTec.Entities
{
    public class QrCode : BasePdfMessage
    {
    }
}
