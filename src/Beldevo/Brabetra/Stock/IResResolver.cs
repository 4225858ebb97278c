using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 一种资源类型的解析器: 包装数据行, 决定依赖断开与连锁删除
    /// </summary>
    public interface IResResolver
    {
        IResource Wrap(Resource res);

        /// <summary>
        /// resDependOn 将被删除: 断开 res 对它的依赖并返回 true; 返回 false 则 res 随之删除
        /// </summary>
        bool BreakDepend(Resource res, Resource resDependOn);

        void ChainDelete(Resource res, IDeleteContext<Resource> ctx);
    }
}
