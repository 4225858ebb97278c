/*
 * Typed wrapper over BaseConverter that turns an Anti into XML bytes and back; empty input
 * deserializes to null.
 */
using FenneTec.Entities;

namespace FenneTec.Converters
{
    public class AntiConverter:BaseConverter
    {
        public byte[] Serialize(Anti anti)
        {
            return Serialize(anti, typeof(Anti));
        }
        public Anti Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, typeof(Anti))as Anti;
        }
    }
}
