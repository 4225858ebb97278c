/*
 * Reports one preflight status code for each resource loaded for the requested ID, in load order.
 * Each resource's status comes from the first PreflightReport among the objects that depend on it.
 */
using System.Linq;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.DBSvc;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 预检PDF的状态处理类
    /// </summary>
    [RequestType(typeof(GetPagePreflyStatus))]
    class GetPreflyResultHandler : RequestHandler<GetPagePreflyStatus, RetPagePreflyStatus>
    {
        public override RetPagePreflyStatus Process(GetPagePreflyStatus msg)
        {
            using (var db = DBContext.Default())
            {
                var reses = ResourceExtension.Load(db, msg.ResID);
                var resultList = reses.Select(o =>
                {
                    var report = o.DependBy().OfType<PreflightReport>().FirstOrDefault();
                    // A resource with no report is reported as Failed rather than skipped, so
                    // Status keeps one entry per resource.
                    if (report == null) return PreflightReport.Result.Failed;
                    return report.PreflyReport;
                });
                // ToArray runs the lazy query here, while db is still open.
                return new RetPagePreflyStatus
                {
                    Status = resultList.Select(o=>(int)o).ToArray()
                };
            }
        }
    }

}
