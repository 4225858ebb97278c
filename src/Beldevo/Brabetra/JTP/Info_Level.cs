namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// 工艺消息的级别, 即 IOper.ReportOpInfo 的 quality(值未见于代码, 按 MessageType 的次序)
    /// </summary>
    public enum Info_Level
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Debug = 3,
    }

    public static class OperItemReport
    {
        public static void Report(this OperItem oper, string module, string msg, Info_Level level)
        {
            oper.Report(module, msg, (int)level);
        }
    }
}
