/*
 * Converts raw input into work items: Acceptable tests an input type, and Wrap enqueues through
 * the given IEnqueue and returns whether it handled the input.
 */
using System;

namespace Beldevo.Workflow.Process
{
    public interface IWrapInput
    {
        bool Acceptable(Type inputType);

        bool Wrap(object input, IEnqueue call);
    }
}
