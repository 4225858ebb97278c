using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 处理一个 PDF 文件的简单过程的参数
    /// </summary>
    public interface IPDFParam : IParam<PDFFile>
    {
    }
}
