/*
 * Wraps one operation. The constructor reads its job, process and operation IDs and its JDF path
 * through the interface, loads that JDF file, and takes the job name from the root's JobID
 * attribute.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class OperItem
    {
        /// <summary>
        /// Oper and Jdf are NonSerialized, so after deserialization they are unusable, and so are
        /// Oper2, JobRes and Root, which are built on them.
        /// </summary>
        [NonSerialized]
        public readonly IOper Oper;
        public readonly string JDFile;
        public readonly uint JtpID;
        public readonly string JobName;
        [NonSerialized]
        public readonly XmlDocument Jdf;
        public readonly uint JobID;
        public readonly uint ProcID;
        public readonly uint OperID;
        public int PDFKernelVersion;

        public IOper2 Oper2 { get { return (IOper2) Oper; } }
        public IJobRes JobRes { get { return (IJobRes) Oper; } }

        public XmlElement Root { get { return Jdf.DocumentElement; } }

        public int NodeID { get { return (int) OperID; } }

        public int NodeRowID { get; private set; }

        public OperItem(IOper oper, uint jtpID)
        {
            Oper = oper;
            JtpID = jtpID;
            oper.GetJobID(out JobID);
            oper.GetProcID(out ProcID);
            oper.GetOperID(out OperID);
            Oper2.GetJDFile(out JDFile);
            Jdf = new XmlDocument();
            Jdf.Load(JDFile);
            JobName = Root.GetAttribute("JobID");
            NodeRowID = Root.NodeRowID();
        }

        public void Report(string module, string msg, int type)
        {
            Oper.ReportOpInfo(module, msg, (byte)type);
        }

        /// <summary>
        /// Calls are dropped unless DEBUG is defined; each non-blank line of the exception text is
        /// reported with the prefix and type 2.
        /// </summary>
        [Conditional("DEBUG")]
        public void ReportExp(string module, string prefix, Exception exp)
        {
            foreach (var sub in exp.ToString().Split('\r', '\n'))
            {
                if (sub.Trim().Length > 0)
                    Report(module, prefix + sub, 2);
            }
        }
    }
}
