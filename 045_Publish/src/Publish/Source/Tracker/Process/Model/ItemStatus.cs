using System;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Flags]
    public enum ItemStatus
    {
        Empty = 0,
        Initialized = Empty,
        Success = Empty,
        EndOkEmpty = Empty,
        Waiting = 0x1,
        Running = 0x2,
        Hold = 0x4,
        Complete = 0x80,
        Completed = Complete,
        Abort = 0x100,
        Aborting = Abort,
        Fail = 0x200,
        Failed = Fail,
        Error = Fail,
        Broken = Fail,
        Exception = Fail,
        Aborted = 0x400,
        EndAbort = Aborted,
        Starting = 0x10000,
        Completing = 0x20000,
        FlagRun = 0x100000,
        CompleteOrAbort = 0x180,
        CompleteMask = 0x680,
        Overwrite = Fail | Aborted,
    }
}
