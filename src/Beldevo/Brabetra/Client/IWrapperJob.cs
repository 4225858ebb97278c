namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// 删除作业时协调器删除之前的一步(由服务器扩展 WrapperJob 注册)
    /// </summary>
    public interface IWrapperJob
    {
        /// <summary>
        /// 删除作业 jobID 在节点之外的资源; 返回 0 则由协调器删除作业, 否则为错误码
        /// </summary>
        int DelJob(int jobID);
    }
}
