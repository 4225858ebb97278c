/*
 * Defines a plain [Serializable] record of one process: its IDs, submit mode, three long time
 * values, priority, status byte, and cancel, error and finish flags.
 */
using System;

namespace Beldevo.Brabetra.Client
{
    [Serializable]
    public class ProcInfo
    {
        public int ProcID;
        public int NodeID;
        public int JTPID;
        public int JobID;
        public int SubmitMode;
        public long SubmitTime;
        public long OverTime;
        public long EndTime;
        public byte Priority;
        public byte Status;
        public bool Canceled;
        public bool Error;
        public bool Finished;
    }
}
