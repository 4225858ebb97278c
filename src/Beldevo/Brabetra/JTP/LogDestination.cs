namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// 工艺消息(IOper.ReportOpInfo)发往何处: 只在本机, 或上传到各处
    /// </summary>
    public enum LogDestination : byte
    {
        OnlyLocal,
        UploadEveryWhere,
    }
}
