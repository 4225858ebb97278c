/*
 * Typed wrapper over BaseConverter that turns a PMConfigs into XML bytes and back; null or empty
 * bytes give null.
 */
using FenneTec.Entities;

namespace FenneTec.Converters
{
    public class PMConfigConverter:BaseConverter
    {        
        public byte[] Serialize(PMConfigs pmConfigs)
        {
            return Serialize(pmConfigs, typeof(PMConfigs));
        }
        public PMConfigs Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, typeof(PMConfigs))as PMConfigs;
        }
    }
}
