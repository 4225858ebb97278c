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
        Succeed = Empty,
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
        Faulted = Fail,
        Aborted = 0x400,
        EndAbort = Aborted,
        // 值未见于代码: 未能运行(被阻止)的项按中止计
        Blocked = Aborted,
        // 值未见于代码: 推迟(留待再处理)的项按保持计
        Deferred = Hold,
        Starting = 0x10000,
        Completing = 0x20000,
        FlagRun = 0x100000,
        CompleteOrAbort = 0x180,
        CompleteMask = 0x680,
        // 终结状态的掩码(完成、失败、中止)
        Final = CompleteMask,
        Overwrite = Fail | Aborted,
    }
}
