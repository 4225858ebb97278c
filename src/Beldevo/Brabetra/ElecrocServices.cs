/*
 * Declares a provider that exposes a shared resource for each type argument, and a PDF opener that
 * yields an action for a hosted page-info object.
 */
using System;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Brabetra.JTP;
using Beldevo.Interop;
using Beldevo.PDF;

namespace Beldevo.Brabetra
{
    public interface IResProvider<T>
    {
        IResShared Shared { get; }
    }

    public interface IPDFOpen
    {
        Action<object> Cryptor(IComHost host, IDoPageInfo info);
    }
}
