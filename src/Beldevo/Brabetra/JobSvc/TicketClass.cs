using System;
using System.Linq;

namespace Beldevo.Brabetra.JobSvc
{
    public partial class TicketClass
    {
        /// <summary>
        /// 作业中引用资源 oldRes 的节点改为引用 newRes（资源ID）
        /// </summary>
        public void ReplaceResource(string oldRes, string newRes)
        {
            int oldID = int.Parse(oldRes);
            int newID = int.Parse(newRes);
            DBExtension.AutoSubmit(new DBTrans(), db =>
            {
                foreach (var input in db.Context.NodeResIns.Where(o => o.ResID == oldID && o.Node.JobID == JobID))
                    input.ResID = newID;
            });
        }
    }
}
