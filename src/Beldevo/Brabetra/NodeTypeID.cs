namespace Beldevo.Brabetra
{
    /// <summary>
    /// 节点类型(Nodes.NodeType): JTP 节点为 JTP 类型, 其余为负数
    /// </summary>
    public static class NodeTypeID
    {
        public const int HotFolder = -1;
    }
}
