using FenneTec.Entities;

namespace FenneTec.Converters
{
    public class EcoDocConverter : BaseConverter
    {
        public EcoDoc Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, typeof(EcoDoc)) as EcoDoc;
        }
    }
}
