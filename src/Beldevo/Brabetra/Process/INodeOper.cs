using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的操作(Oper 表中 OperID 为节点作业内编号的行)
    /// </summary>
    public interface INodeOper
    {
        IQueryable<Oper> Opers();
    }
}
