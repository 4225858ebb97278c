namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    /// <summary>
    /// PDF Color 的简单过程基类: 执行参数 param 是本 JTP 的 PDFParam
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
