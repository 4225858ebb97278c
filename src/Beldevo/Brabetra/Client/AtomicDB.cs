namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// 数据库原子操作的分类: ExtPoint.Services.Atomic&lt;AtomicDB&gt;() 中注册删除作业、节点、资源等操作
    /// </summary>
    public class AtomicDB
    {
        public delegate int DelJob(int jobID);
    }
}
