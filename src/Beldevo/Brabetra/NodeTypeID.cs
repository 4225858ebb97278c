namespace Beldevo.Brabetra
{
    /// <summary>
    /// 节点类型(Nodes.NodeType): JTP 节点为 JTP 类型, 其余为负数
    /// </summary>
    public static class NodeTypeID
    {
        public const int HotFolder = -1;

        /// <summary>
        /// 类型号中 JTP 类型(0-255)以外的标志部分, JTP 节点为 0
        /// </summary>
        public static int FlagPart(int typeID)
        {
            return typeID & ~0xFF;
        }
    }
}
