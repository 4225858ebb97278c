/*
 * Returns the detail info that HandlerHelper.DetailInfo builds for one resource ID, using a
 * default database context that is disposed as soon as the reply object is built.
 */
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 获取资源的详细信息的Handler
    /// </summary>
    [RequestType(typeof(GetResDetail))]
    class GetResDetailHandler: RequestHandler<GetResDetail, RetResDetail>
    {
        /// <summary>
        /// 处理方法
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override RetResDetail Process(GetResDetail msg)
        {
            using (DBContext db = DBContext.Default())
            {
                return new RetResDetail { Info = HandlerHelper.DetailInfo(db, msg.ResID) };
            }
        }
    }
}
