/*
 * Pairs an input wrapper with a priority value.
 */
using System;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public struct InputWrapper
    {
        public int Priority;

        public IWrapInput Wrapper;
    }
}
