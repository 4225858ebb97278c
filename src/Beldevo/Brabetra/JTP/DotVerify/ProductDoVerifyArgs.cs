/*
 * Signal payload that pairs a divided work item with the document product made for it;
 * DivideOperDoVerifyBase reads both.
 */
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using System;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class ProductDoVerifyArgs : EventArgs
    {
        public IDocItem Product { get; set; }
        public IWorkItem Work { get; set; }

        public ProductDoVerifyArgs()
        { }
    }
}
