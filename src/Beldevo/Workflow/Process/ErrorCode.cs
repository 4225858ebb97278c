namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// 工作项以错误结束时交给服务器的结果码(IOper.OpOver); 0 为成功
    /// </summary>
    public enum ErrorCode : uint
    {
        /// <summary>工艺的 JDF 不能打开</summary>
        JDFFileOpenFailed = 2,
    }
}
