/*
 * Builds the platform cloak around a callback, registers the cloak with Ghost.ProxyInit.Init
 * against the original, and returns the cloak.
 */
using System.Diagnostics;
using Beldevo.PDF.Creator;
using Beldevo.PDF;

namespace Beldevo.Workflow.Process.Normalizer
{
    [DebuggerNonUserCode]
    public class PDFCreatorCallbackGenAct
    {
        public static IPDFCreatorCallback Wrapping(IPDFCreatorCallback ghost)
        {
            IPDFCreatorCallback alive = new Workflow.Process.Normalizer.Cloaks.PDFCreatorCallbackGen_platform(ghost);
            Ghost.ProxyInit.Init(ghost, (Ghost.IProxy)alive);
            return alive;
        }
    }
}
