using System;
using System.IO;
using System.Linq;

using Beldevo.Collections;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.JobSvc
{
    /// <summary>
    /// 作业资源的维护：资源删除、节点对资源的引用、拼版面（Surface）的名字和资源状态
    /// </summary>
    partial class TicketAssistant
    {
        /// <summary>
        /// 删除一个Pitstop预检结果（资源名为结果PDF的文件名）及其报告
        /// </summary>
        internal void DeletePitstopPreflightResource(string ResID, int NodeID)
        {
            DeleteByName(NodeID, ResID, getReportName(ResID));
        }

        /// <summary>
        /// 删除一个Acrobat预检结果（资源名为结果的文件名）
        /// </summary>
        internal void DeleteAccPreflightResource(string ResID, int NodeID)
        {
            DeleteByName(NodeID, ResID);
        }

        /// <summary>
        /// 删除手工加入节点的资源
        /// </summary>
        internal void DeleteManualRes(string[] res, int nodeID)
        {
            var delete = ExtPoint.Services.Atomic<AtomicDB, Beldevo.Brabetra.Stock.AtomicRes.Delete>();
            foreach (string resID in res)
                delete.Invoke(int.Parse(resID));
        }

        /// <summary>
        /// 作业中所有节点不再引用此资源
        /// </summary>
        internal void RemoveRef(string ResID)
        {
            RemoveNodeRef(int.Parse(ResID), null);
        }

        /// <summary>
        /// 节点不再引用此资源
        /// </summary>
        internal void RemoveRef(string ResID, int NodeID)
        {
            RemoveNodeRef(int.Parse(ResID), NodeID);
        }

        internal void RemoveSurfaceRef(string ResID)
        {
            RemoveNodeRef(int.Parse(ResID), null);
        }

        internal void RemoveSurfaceRef(string ResID, int NodeID)
        {
            RemoveNodeRef(int.Parse(ResID), NodeID);
        }

        /// <summary>
        /// 作业中是否已有此名的拼版面
        /// </summary>
        internal bool SurfaceExist(string name)
        {
            byte surface = (byte)Beldevo.Brabetra.Stock.StockType.Surface;
            using (var db = DBContext.Default())
            {
                return db.ResourcesFromJob(_ticket.JobID).Any(o => o.Type == surface && o.Name == name);
            }
        }

        internal void RenameSurface(int nodeID, string resID, string newName)
        {
            DBExtension.AutoSubmit(new DBTrans(), db =>
            {
                var res = db.ResourceFromID(int.Parse(resID));
                if (res == null)
                    ExceptionBase.Raise(ErrorNo.ResourceMissing, resID);
                res.Name = newName;
            });
        }

        /// <summary>
        /// 设置资源的状态
        /// </summary>
        internal void UpdateResourceList(string[] res, string status)
        {
            int value = int.Parse(status);
            DBExtension.AutoSubmit(new DBTrans(), db =>
            {
                foreach (string resID in res)
                {
                    var row = db.ResourceFromID(int.Parse(resID));
                    if (row != null)
                        row.Status = value;
                }
            });
        }

        private void DeleteByName(int nodeID, params string[] names)
        {
            var ids = DBExtension.AutoCommit(DBTrans.Snapshot(), _ticket.JobID, (db, jobID) =>
                db.ResourcesFromJob(jobID).Where(o => o.NodeID == nodeID && names.Contains(o.Name)).Select(o => o.ID).ToList());
            var delete = ExtPoint.Services.Atomic<AtomicDB, Beldevo.Brabetra.Stock.AtomicRes.Delete>();
            foreach (var id in ids)
                delete.Invoke(id);
        }

        private void RemoveNodeRef(int resID, int? nodeID)
        {
            DBExtension.AutoSubmit(new DBTrans(), db =>
            {
                var refs = db.Context.NodeResIns.Where(o => o.ResID == resID && o.Node.JobID == _ticket.JobID);
                if (nodeID.HasValue)
                    refs = refs.Where(o => o.NodeID == nodeID.Value);
                db.Context.NodeResIns.DeleteAllOnSubmit(refs);
            });
        }
    }
}
