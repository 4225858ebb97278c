/*
 * Marks each page loaded for a resource ID with one page type code and consecutive type page
 * numbers, in a repeatable-read transaction run by AutoSubmit.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(SetPageType))]
    internal class SetPageTypeHandler : RequestHandlerNR<SetPageType>
    {
        public override void Process(SetPageType msg)
        {
            //设置页面种类
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), msg, (db, arg) =>
                  {
                      IEnumerable<PageFile> lstPageFileObject = ResourceExtension.Load(db, arg.PageResID).Cast<PageFile>();

                      // Numbers start at StartPageNo and rise by one per page in load order. For
                      // example, start 5 over three pages gives 5, 6, 7, and the lambda returns 8.
                      int startPageTypeNO = arg.StartPageNo;
                      foreach (PageFile pageFileObject in lstPageFileObject)
                      {
                          PagePDFInfo pagePDFInfoObject = pageFileObject.CopyInfo();
                          PageTypeInfo typeinfo = pagePDFInfoObject.TypeInfo;
                          typeinfo.TypePageNo = startPageTypeNO++;
                          typeinfo.PageType = arg.TypeCode;
                          pageFileObject.SetInfo(pagePDFInfoObject);
                      }
                      return startPageTypeNO;
                  });
        }
    }


}
