using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的详细信息, 以 DataContract 的 XML 存于 Resources.Tag
    /// </summary>
    [DataContract]
    public class ResDetail
    {
    }
}
