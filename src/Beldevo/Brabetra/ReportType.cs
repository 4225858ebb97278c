namespace Beldevo.Brabetra
{
    /// <summary>
    /// 工艺消息的级别(IOper.ReportOpInfo 的 quality; 值未见于代码, 同 Info_Level)
    /// </summary>
    public static class ReportType
    {
        public const int Normal = 0;
        public const int Information = 0;
        public const int Warning = 1;
        public const int Error = 2;
    }
}
