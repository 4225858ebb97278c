namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    /// <summary>
    /// PDF 工具的简单过程基类: 执行参数 param 是本 JTP 的 PDFParam; tempFile 是缩放结果的副本(专色转换由之读入)
    /// </summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new PDFParam param;

        protected string tempFile;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }
    }
}
