namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的属性
    /// </summary>
    public static class NodeProperty
    {
        /// <summary>
        /// 不是 JTP 的节点类型. 代码未示清版节点的值: 取 057 的恢复与拼版(401)、热文件夹(-1)
        /// 一同当作非 JTP 节点的 301
        /// </summary>
        public static class NodeType
        {
            /// <summary>拼版(Ganging)</summary>
            public const int Compose = 401;

            /// <summary>清版(Clipper)</summary>
            public const int Clip = 301;
        }
    }
}
