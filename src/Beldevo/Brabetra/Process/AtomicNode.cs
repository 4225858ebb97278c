namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的原子操作, 注册在 ExtPoint.Services.Atomic&lt;AtomicDB&gt;() 上
    /// </summary>
    public static class AtomicNode
    {
        /// <summary>删除节点: 先删其输出资源, 再删节点(连同其输入与连接)</summary>
        public delegate void Delete(int nodeID);
    }
}
