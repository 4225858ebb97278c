/*
 * Accepts work items whose origin is a PdlFile with a .pds extension, attaches a NormPDS input
 * built on a ChaosBuilder and enqueues them.
 */
namespace Beldevo.Brabetra.JTP.Norm
{
    using Beldevo.Brabetra.JTP;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.Divide;
    using System;
    using System.Globalization;

    [Serializable]
    internal class WrapInputPDS : IWrapInput
    {
        /// <summary>
        /// Reports no input type as acceptable; Wrap does its own checks.
        /// </summary>
        public bool Acceptable(Type inputType)
        {
            return false;
        }

        public bool Wrap(object input, IEnqueue call)
        {
            IWorkItem item1 = input as IWorkItem;
            if (item1 == null)
            {
                return false;
            }
            IDocItem item2 = item1.Origin as IDocItem;
            if (item2 == null)
            {
                return false;
            }
            if (item2.ItemType != typeof(PdlFile))
            {
                return false;
            }
            PdlFile file1 = item2.ItemData as PdlFile;
            // The extension check ignores case under the current culture, so Job.PDS also passes.
            if (!file1.PathName.EndsWith(".pds", true, null))
            {
                return false;
            }
            ChaosBuilder builder1 = new ChaosBuilder(new UnitedDocBuilder(null));
            item1.Input = new NormPDS(builder1);
            call.Enqueue(item1);
            return true;
        }
    }
}
