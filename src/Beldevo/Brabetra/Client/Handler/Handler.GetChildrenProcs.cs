/*
 * Answers a GetChildrenProcesses request by loading the child processes of the given parent and
 * flattening each into a ProcInfo. Timing, state and job fields come from the process, and the
 * operation-related fields come from its GetOper() result.
 */
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(GetChildrenProcesses))]
    class GetChildrenProcsHandler: RequestHandler<GetChildrenProcesses, RetChildrenProcesses>
    {
        public override RetChildrenProcesses Process(GetChildrenProcesses msg)
        {
            using (var db = DBContext.Default())
            {
                var childrenProc= db.LoadChildrenProcesses(msg.ParentProcID);
                return new RetChildrenProcesses
                {
                    ProcInfos = childrenProc.Select(o =>
                    {
                        var oper = o.GetOper();
                        // In this ProcInfo, NodeID is filled from the operation's OperID, and
                        // SubmitMode from the process's FromWhich.
                        return new ProcInfo
                                   {
                                       Canceled = o.Canceled,
                                       EndTime = o.EndTime,
                                       Error = o.Error,
                                       Finished = o.Finished,
                                       JobID = o.JobID,
                                       JTPID = oper.JTPID,
                                       NodeID = oper.OperID,
                                       OverTime = oper.OverTime,
                                       Priority = oper.Priority,
                                       ProcID = o.ProcessID,
                                       Status = oper.Status,
                                       SubmitMode = o.FromWhich,
                                       SubmitTime = o.SubmitTime,
                                   };
                    }).ToArray()
                };
            }
        }
    }
}
