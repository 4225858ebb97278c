using System.Collections.Generic;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 由工艺 JDF 读出其输入资源的 ID
    /// </summary>
    public interface IReadResInList
    {
        IList<int> Parse(XmlElement root);
    }
}
