namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF
{
    /// <summary>
    /// 合并 PDF 的简单过程基类: 执行参数 param 是本 JTP 的 PDFParam(一个合并的结果)
    /// </summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new PDFParam param;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }
    }
}
