namespace Beldevo.Brabetra
{
    /// <summary>
    /// 节点服务包装的次序: 各扩展以之包装节点的 INodeProcess
    /// </summary>
    public static class NodeFlagID
    {
        /// <summary>节点输出的过滤(值未见于代码)</summary>
        public const int Output = 16;
    }
}
