using System.Collections.Generic;
using System.Xml;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    /// <summary>
    /// 一种资源与 JDF 的交互: 写入提交的资源, 读回 JDF 中的资源; 按资源类型登记在
    /// IKeyedPackager&lt;int, IResourceJDFHandler&gt;
    /// </summary>
    public interface IResourceJDFHandler
    {
        void WriteJDF(XmlElement doc, IEnumerable<IResource> res);

        IEnumerable<IResource> ReadJDF(DBContext db, XmlElement doc);
    }
}
