using System;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Flags]
    public enum ItemStatus
    {
        Waiting = 0x1,
        Running = 0x2,
        Hold = 0x4,
        Complete = 0x80,
        Abort = 0x100,
        Fail = 0x200,
        Aborted = 0x400,
        Starting = 0x10000,
        Completing = 0x20000,
        FlagRun = 0x100000,
        CompleteOrAbort = 0x180,
        CompleteMask = 0x680,
    }
}
