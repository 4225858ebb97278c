using System.Collections.Generic;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 读节点一次处理(工艺)结果 JDF 中的输出资源; 只有产生资源的节点类型映射它
    /// </summary>
    public interface INodeProcessJDF : INodeService
    {
        IEnumerable<IResource> ReadOutput(DBContext db, OperResult op);
    }
}
