namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 工艺的结果码(OperResult.Result)
    /// </summary>
    public static class ProcessResult
    {
        /// <summary>成功</summary>
        public const int OK = 0;
    }
}
