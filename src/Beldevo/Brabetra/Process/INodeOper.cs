using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的操作(Oper 表中 OperID 为节点作业内编号的行)
    /// </summary>
    public interface INodeOper : INodeService
    {
        IQueryable<Oper> Opers();
    }

    public static class NodeOperExtension
    {
        /// <summary>Oper.Status: 0 等待, 1 运行, 2 完成, 3 中止, 4 失败</summary>
        internal const byte Waiting = 0, Running = 1;

        /// <summary>尚未结束(等待或运行中)的操作</summary>
        public static IQueryable<Oper> NotFinish(this INodeOper op)
        {
            return op.Opers().Where(o => o.Status == Waiting || o.Status == Running);
        }

        /// <summary>尚未结束的操作的个数</summary>
        public static int CountNotFinish(this INodeOper op)
        {
            return op.NotFinish().Count();
        }
    }
}
