namespace Beldevo.Brabetra.FileTypeManager
{
    /// <summary>
    /// 文件与节点的类型号
    /// </summary>
    public enum MimeTypes : sbyte
    {
        /// <summary>输出热文件夹节点</summary>
        HotFolder2 = -4,
    }
}
