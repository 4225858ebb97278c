/*
 * Answers a GetBlankID request with the ID of the page file that PageFile.Blank returns, looked up
 * inside an auto-committing transaction rather than a plain read-only context.
 */
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 获取空白PDF的Handler
    /// </summary>
    [RequestType(typeof(GetBlankID))]
    class GetBlankIDHandler : RequestHandler<GetBlankID, RetResID>
    {
        /// <summary>
        /// 处理msg
        /// </summary>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public override RetResID Process(GetBlankID msg)
        {
            return new DBTrans().AutoCommit(db =>
            {
                return new RetResID { ResID = PageFile.Blank(db).ID};
            });
        }
    }
}
