/*
 * Status flags for a work item, with many alias names sharing one value. Waiting, Running and Hold
 * are low bits. Complete, Fail and Aborted are the ending bits. Abort has a bit of its own,
 * separate from Aborted. Starting, Completing and FlagRun use higher bits.
 */
using System;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [Flags]
    public enum ItemStatus
    {
        /// <summary>
        /// Zero, like Initialized, Success and Succeed; a bitwise test against any of these always
        /// yields zero, so they are recognized only by comparing the whole value.
        /// </summary>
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
        /// <summary>
        /// 0x80 | 0x100, that is Complete or Abort.
        /// </summary>
        CompleteOrAbort = 0x180,
        /// <summary>
        /// 0x80 | 0x200 | 0x400, that is Complete, Fail and Aborted; Final reuses this mask.
        /// </summary>
        CompleteMask = 0x680,
        // 以下各值未见于代码: 按其调用者的意义
        // 完成, 但有错(如无可校验的版面)
        CompletedWithError = Complete | Fail,
        // 完成, 有疑问(校验不符, 由消息报告, 文件已被剔除)
        CompletedWithQuery = Complete,
        // 不必运行而结束(如不生成预览)
        Unstart = Complete,
        // 被拒绝(无权处理)
        Rejected = Fail,
        // 被取消
        Canceled = Aborted,
        // 操作的严重错误, 操作的输入都被剔除
        JP_OP_SEVERE_ERROR = Fail,
        JP_OP_EXCEED_ERROR = Fail,
        // 终结状态的掩码(完成、失败、中止)
        Final = CompleteMask,
        /// <summary>
        /// Fail | Aborted, which is 0x600.
        /// </summary>
        Overwrite = Fail | Aborted,

        // 027/038 (打样/喷墨): 以下各项的值未见于代码
        // 成功的别名
        Normal = Empty,
        OK = Empty,
        // 工作项的失败(GenericIJP)与工艺的失败(ColorPrint)
        FailedBak16 = Fail,
        ProcFail = Fail,
        // 工艺被停止(参数不可执行), 按中止计
        Stopped = Abort | Aborted,
        // 状态被改写的标志
        Altered = 0x1000,
        // 完成状态中的错误(失败、中止)
        CompleteErrors = Fail | Abort | Aborted,
    }
}
