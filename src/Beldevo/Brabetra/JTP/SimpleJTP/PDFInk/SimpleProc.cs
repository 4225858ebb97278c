namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>
    /// PDF Ink 的简单过程基类: 执行参数 param 是本 JTP 的 PDFInkParam
    /// </summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new PDFInkParam param;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }
    }
}
