/*
 * The host calls this once for each item; it builds a PDFColorProc from the host and item and
 * returns its result.
 */
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            PDFColorProc CProc =new PDFColorProc(hold, ref item);
            return CProc.Process();
        }
    }
}
