namespace Beldevo.Brabetra
{
    /// <summary>
    /// 操作消息的级别(IOper.ReportOpInfo 的 nQuality); 值未见于代码, 按其调用者的级别: 0 消息, 2 告警
    /// </summary>
    public enum BarState : byte
    {
        Message = 0,
        Alert = 2,
    }
}
