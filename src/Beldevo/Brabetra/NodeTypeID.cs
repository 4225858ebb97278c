namespace Beldevo.Brabetra
{
    /// <summary>
    /// 节点类型(Nodes.NodeType): JTP 节点为 JTP 类型, 其余为负数;
    /// 高 4 位是标志(NodeFlag: 门户、门户连接), 其余是真实节点的类型
    /// </summary>
    public static class NodeTypeID
    {
        public const int HotFolder = -1;

        private const int FlagMask = unchecked((int)0xF0000000);

        /// <summary>类型的标志部分(NodeFlag)</summary>
        public static int FlagPart(int nodeType)
        {
            return nodeType & FlagMask;
        }

        /// <summary>类型去掉标志的部分(门户节点: 其真实节点的类型)</summary>
        public static int TypePart(int nodeType)
        {
            return nodeType & ~FlagMask;
        }
    }

    /// <summary>
    /// 节点类型的标志(NodeTypeID.FlagPart)
    /// </summary>
    public static class NodeFlag
    {
        public const int None = 0;

        /// <summary>门户: 把本作业的一个节点开放给别的作业, 其唯一的下游是真实节点</summary>
        public const int Portal = 0x10000000;

        /// <summary>门户连接: 别的作业中接到门户的节点, 其唯一的下游是门户</summary>
        public const int PortalConnect = 0x20000000;
    }
}
