using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 包装节点的一项服务: 未改写的调用交给 Next, 所服务的节点与 Next 相同
    /// </summary>
    public abstract class NodeServiceWrap<T> : INodeService
        where T : class
    {
        public T Next { get; set; }

        public Node DBRow
        {
            get { return ((INodeService)Next).DBRow; }
            set { ((INodeService)Next).DBRow = value; }
        }
    }
}
