using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 一个子工艺(Process 的一行), 时间为 Ticks
    /// </summary>
    public class ChildProcess
    {
        private readonly DB.Process _row;

        public ChildProcess(DB.Process row)
        {
            _row = row;
        }

        public int ProcessID { get { return _row.ProcessID; } }
        public int JobID { get { return _row.JobID; } }
        public int FromWhich { get { return _row.FromWhich; } }
        public long SubmitTime { get { return _row.SubmitTime.Ticks; } }
        public long EndTime { get { return _row.EndTime.HasValue ? _row.EndTime.Value.Ticks : 0; } }
        public bool Canceled { get { return _row.CancelTag == 1; } }
        public bool Error { get { return _row.ErrorTag == 1; } }
        public bool Finished { get { return _row.FinishTag == 1; } }

        /// <summary>工艺的操作(没有则为空的操作)</summary>
        public ChildOper GetOper()
        {
            return new ChildOper(_row.Oper ?? new DB.Oper());
        }
    }

    /// <summary>
    /// 子工艺的操作(Oper 的一行), 时间为 Ticks
    /// </summary>
    public class ChildOper
    {
        private readonly DB.Oper _row;

        public ChildOper(DB.Oper row)
        {
            _row = row;
        }

        public int JTPID { get { return _row.JTPID; } }
        public int OperID { get { return _row.OperID; } }
        public long OverTime { get { return _row.OverTime.HasValue ? _row.OverTime.Value.Ticks : 0; } }
        public byte Priority { get { return _row.Priority; } }
        public byte Status { get { return _row.Status; } }
    }

    public static class ChildProcessExtension
    {
        /// <summary>工艺 parentProcID 的子工艺</summary>
        public static IEnumerable<ChildProcess> LoadChildrenProcesses(this DBContext db, int parentProcID)
        {
            return db.ProcessesFromParent(parentProcID).AsEnumerable().Select(o => new ChildProcess(o)).ToList();
        }
    }
}
