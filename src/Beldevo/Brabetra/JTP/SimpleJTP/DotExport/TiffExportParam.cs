using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.DotExport
{
    /// <summary>
    /// 点阵文件输出(色版输出)一页的执行参数: 输出的页面, 输出后是否删除其点阵文件
    /// </summary>
    public class TiffExportParam
    {
        public ITiffPage Source { get; set; }

        public bool DelDotFile { get; set; }
    }
}
