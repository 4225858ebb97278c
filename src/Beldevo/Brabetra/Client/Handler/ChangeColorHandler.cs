/*
 * Sets the color mode on every page loaded for the request's resource ID. All pages are changed
 * inside one repeatable-read transaction that AutoSubmit runs.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 改变页面颜色模式
    /// </summary>
    [RequestType(typeof(ChangeColor))]
    internal class ChangeColorHandler : RequestHandlerNR<ChangeColor>
    {
        public override void Process(ChangeColor msg)
        {
            // Each page's info is taken as a copy, changed, then handed back through SetInfo, all
            // inside the same transaction.
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), msg, (db, arg) =>
            {
                IEnumerable<PageFile> lstPageFileObject = ResourceExtension.Load(db, arg.ResID).Cast<PageFile>();

                foreach (PageFile pageFileObject in lstPageFileObject)
                {
                    PagePDFInfo pagePDFInfoObject = pageFileObject.CopyInfo();
                    pagePDFInfoObject.ColorMode = msg.ColorMode;
                    pageFileObject.SetInfo(pagePDFInfoObject);
                }
                return 0;
            });

        }
    }
}
