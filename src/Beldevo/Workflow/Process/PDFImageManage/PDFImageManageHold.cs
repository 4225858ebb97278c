using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.PDFColor;

namespace Beldevo.Workflow.Process.PDFImageManage
{
    /// <summary>
    /// 降低分辨率处理所用的资源: PDFColor 引擎的实例及其处理主机
    /// </summary>
    public sealed class PDFImageManageHold
    {
        public readonly IResInstPDFColor PDFColor;
        public readonly IProcessHost Host;

        public PDFImageManageHold(IResHold res)
        {
            PDFColor = (IResInstPDFColor)res.Instance;
            Host = ((IComputingHold)res).Host;
        }

        public IComHost COMHost
        {
            get { return PDFColor.COM_ComHost; }
        }
    }
}
