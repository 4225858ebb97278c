namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的原子操作, 注册在 ExtPoint.Services.Atomic&lt;AtomicDB&gt;() 上
    /// </summary>
    public static class AtomicNode
    {
        /// <summary>删除节点: 先删其输出资源, 再删节点(连同其输入与连接)</summary>
        public delegate void Delete(int nodeID);

        /// <summary>为节点 nodeID 开放一个门户(已有则为它); 返回门户节点的 ID</summary>
        public delegate int AddPortal(int nodeID);

        /// <summary>节点 nodeID 的门户节点的 ID, 没有则为 0</summary>
        public delegate int PortalNode(int nodeID);

        /// <summary>把门户 portalID 接入作业 jobID; 返回门户连接节点的 ID</summary>
        public delegate int ConnectPortal(int portalID, int jobID);
    }
}
