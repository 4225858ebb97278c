/*
 * Flags for a process host's state; the active, running, broken and fault bits may combine.
 */
using System;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Flags]
    public enum ProcessStatus
    {
        Active = 0x1,
        Running = 0x2,
        Broken = 0x80,
        Fault = 0x100
    }

}
