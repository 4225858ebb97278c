using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的详细信息, 以 DataContract 的 XML 存于 Resources.Tag
    /// </summary>
    [DataContract]
    public class ResDetail
    {
        /// <summary>加网时所用设备曲线的反曲线(文本), 记于 PDF 文件</summary>
        [DataMember(EmitDefaultValue = false)]
        public string AntiCureStr { get; set; }
    }
}
