/*
 * Defines the pieces a simple processor works with: a severity enum, a callback for progress and
 * messages, the struct handed to each Process call, and the FilterOrder constants that place
 * filters in a chain.
 */
using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// Only four distinct values exist (Normal 0, Warning 1, Error 2, Stress 3), and every other
    /// member is an alias, so MSG_ERROR, Err and error all equal Error and cast to 2.
    /// </summary>
    public enum MessageType { Normal, Warning, Error, Stress, Info = Normal, Warn = Warning, MsgWarning = Warning, Err = Error, MsgError = Error, MSG_ERROR = Error, MsgNone = Normal, MSG_NORMAL = Normal, MSG_PROCESS = Normal, highMsg = Stress, ERR = Error, WARN = Warning, error = Error, info = Info };

    public interface IProcCB
    {
        /// <summary>Report Processor Progress Value</summary>
        /// <param name="val">1.0代表100%，0代表0%，1.1代表-%</param>
        void Progress(float val);

        /// <summary>Report Processor Message</summary>
        /// <param name="msg">消息</param>
        void ReportMsg(string msg, MessageType type);
    }

    public struct SimpleProcItem
    {
        public object param;
        public IProcCB cb;
        public IWorkItem item;
    }

    public interface ISimpleProc
    {
        /// <summary>
        /// param is passed by ref because SimpleProcItem is a struct, so field changes a processor
        /// makes are still there when the call returns.
        /// </summary>
        int Process(SimpleHost hold, ref SimpleProcItem param);
    }

    /// <summary><para>[en]Filter chaining settlement</para>
    /// <para>[zh-cn]Filter流排序索引</para></summary>
    public static class FilterOrder
    {
        public const int Initial = -32;
        /// <summary>
        /// Evaluates to -8 (-32 / 4), between Initial and Free.
        /// </summary>
        public const int Param = Initial / 4;
        public const int Free = 0;
        public const int Completion = Free + 64;
    }
}
