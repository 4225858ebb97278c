using System;

namespace Beldevo.Brabetra.Process
{
    /// <summary>节点的状态位(Nodes.Status)</summary>
    [Flags]
    public enum DBNodeStatus
    {
        /// <summary>节点出错(客户端显示为错误, 005 的 Status 第 2 位)</summary>
        Failure = 2,
    }
}
