#region Using directives


#endregion

namespace Beldevo.Contexting
{
    // 能够生成服务的类型. 之所以没有实现在ContextBoundObject类内部, 是考虑到一种
    // 方案:利用聚合而不是聚合来使用功能.
    public interface IContextHost
    {
        // 本类的实现,即可能是转发,也可以维护
        ServicePool Services { get; }

        // 当服务列表准备就绪后(一般加一把锁), 调用此方法开始激活工作.
        void Activated();

        void Initial(ServicePool pool);
    }

    // 加入这一层间接的层次是因为访问服务时应该加锁, 但应定义什么服务须加锁, 
    // 什么服务不须加锁, 是服务提供者来决定的.
    public interface IContextProvider
    {
        /// <summary>
        /// Services reached through this property are locked or not as the provider decides.
        /// </summary>
        InContextService    InContext { get; }
    }
}
