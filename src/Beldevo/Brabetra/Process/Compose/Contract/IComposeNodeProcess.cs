namespace Beldevo.Brabetra.Process.Compose.Contract
{
    /// <summary>
    /// 拼版(Ganging)节点的处理: 按拼版模板 XML 拼出版面
    /// </summary>
    public interface IComposeNodeProcess
    {
        /// <summary>按拼版模板 xmlPathName 拼版; 返回 0 为成功</summary>
        int Commit(string xmlPathName);

        /// <summary>拼出的版面的资源 ID</summary>
        int ComposeID { get; }

        /// <summary>拼出的版面的预览图全路径</summary>
        string ComposerPreviewFullName { get; }
    }
}
