namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// JTP 的节点: 节点类型即 JTP 类型, 参数是 JTP 的参数 JDF
    /// </summary>
    public interface IJTPNode : INode
    {
        int? JtpID { get; }
        /// <summary>节点的 JTP 类型(即节点类型)</summary>
        Beldevo.Brabetra.JTP.JtpType JtpType { get; }

        /// <summary>节点的 JTP(没有则为 null)</summary>
        Beldevo.Brabetra.JTP.JTPClass JTP { get; }
    }
}
