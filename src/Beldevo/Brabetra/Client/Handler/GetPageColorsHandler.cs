/*
 * Returns a page's dot colors, read from the stored page info when present. Otherwise it computes
 * them with the IPDFPreview service and writes the result back onto the page.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType( typeof(GetPageColors))]
    internal class GetPageColorsHandler : RequestHandler<GetPageColors, RetStrList>
    {
        public override RetStrList Process(GetPageColors msg)
        {
            string pageName = PageFile.BuildName(msg.PathName, msg.PageNo);
            using (var db = DBContext.Default())
            {
                var pageFile = ResourceExtension.TryLoadByName<PageFile>(db, pageName);
                // A missing page or null DotColors falls through to computing the colors.
                if (pageFile != null)
                {
                    var info = pageFile.CopyInfo();
                    if (info.DotColors != null)
                    {
                        return new RetStrList {Value = info.DotColors};
                    }
                }
            }
            //获取网点颜色
            var page = ExtPoint.Services.Find<IPDFPreview>();
            var r = page.DotPanes(msg.PathName, msg.PageNo);

            // A timer of 1,200,000 ms (20 minutes) is chained to the preview work, and its action
            // aborts that work.
            r.Work.ChainTimerOut(o=>r.Work.Abort(), 1200000);

            var colors = r.Result();
            // The colors are saved in a separate snapshot transaction. If the page is no longer
            // found, they are returned without being stored.
            DBExtension.AutoSubmit(DBTrans.Snapshot(), db =>
            {
                var pageFile = ResourceExtension.TryLoadByName<PageFile>(db, pageName);
                if (pageFile != null)
                {
                    var info = pageFile.CopyInfo();
                    info.DotColors = colors;
                    pageFile.SetInfo(info);
                }
            });
            return new RetStrList { Value = colors};
        }
    }

    
}
