namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// 处理结果与消息级别(ReportRunningInfo 的级别, ReportJobEnd 的结果): 0 成功, 1 警告, 2 错误
    /// </summary>
    public enum ReturnState
    {
        kReturnOK = 0,
        kReturnWarning = 1,
        kReturnError = 2,
    }

    /// <summary>
    /// 嵌入内核版本的结果(EmbedPDFVersionHelper.EmbedPDFVersion 的返回值)
    /// </summary>
    public enum EmbedVersionMsg
    {
        EMBED_SUCCESSED = 0,
        EMBED_FILENOTEXIST = -1,
        EMBED_ERROE = -2,
        EMBED_ALREADYUP = -3,
    }

    /// <summary>
    /// 页面的盒子(任务单 [4] B, 见 BasicNormJobTicket.BoxType)
    /// </summary>
    public enum BBoxType
    {
        kBleedBox = 1,
        kTrimBox = 2,
        kArtBox = 3,
        kCropBox = 4,
    }

    /// <summary>
    /// 拼版的拆分方式(任务单 [2] ES, FZ_EnableSplit): 1 拆成新页
    /// </summary>
    public enum BreakType
    {
        NewPage = 1,
    }
}
