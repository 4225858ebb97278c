/*
 * Lists one type of a job's resources as ResInfo entries, in the order the client asks for. A
 * resource-type handler is taken from the registered keyed factory and supplies all of the job's
 * resources; types 2 and 3 are then narrowed further, and HandlerHelper sorts what remains.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 获取资源信息
    /// </summary>
    [RequestType(typeof(GetResInfo))]
    class GetResInfoHandler : RequestHandler<GetResInfo, RetResInfo>
    {
        /// <summary>
        /// 处理方法
        /// </summary>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public override RetResInfo Process(GetResInfo msg)
        {
            using (DBContext db = DBContext.Default())
            {
                IKeyedFactory<int, IJobResHandler> service =
                    ExtPoint.Services.Find<IKeyedPackager<int, IJobResHandler>>();
                var resolver = service.Make(msg.ResType);
                var resList = resolver.JobResAll(db, msg.JobID);
                ResInfoContext context = HandlerHelper.SortContext(msg.SortType, msg.Descent);
                if (msg.ResType == 2 || msg.ResType == 3)
                {
                    // For types 2 and 3, only resources with a node (NodeID not -1) and
                    // SubPageType 0 are kept; CopyDetail must return a PagePDFInfo here or the
                    // cast throws.
                    resList = resList.Where(c => c.NodeID() != -1 && ((PagePDFInfo)c.CopyDetail()).SubPageType == 0);
                }
                var sortedResList = HandlerHelper.Sort(resList, context);
                // ParentID and ResID are both set to the resource's own ID, and ToArray runs
                // before db is disposed.
                ResInfo[] info = sortedResList.Select(o => new ResInfo
                {
                    ParentID = o.ID,
                    ResID = o.ID,
                    Type = o.ResType,
                    Version = o.Version
                }).ToArray();
                return new RetResInfo { Info = info };
            }
        }
    }
}
