/*
 * Answers a GetSepInfo request with the separation layout of the PDF behind one page. It finds
 * every type-2 resource depending on that PDF in the same node and orders these pages by original
 * page number. It then lists each page's separation colors, together with the page range 1 to the
 * page count and the PDF path.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(GetSepInfo))]
    class ListSepHandler : RequestHandler<GetSepInfo, RetSepInfo>
    {
        public override RetSepInfo Process(GetSepInfo msg)
        {
            using (var db = DBContext.Default())
            {
                var page = (PageFile) db.Load(msg.PageResID);
                var pdf = page.PdlFile;
                // A page without a PDL file has nothing to list, so the request fails.
                if(pdf == null)
                    throw new InvalidOperationException();
                var pages = pdf.DependBy().Where(o => o.ResType == 2 
                                            && o.NodeID() == page.NodeID()).Cast<PageFile>()
                                            .OrderBy(o=>o.Label.OrgPageNo).ToList();
                var colors = pages.SelectMany(o =>
                                                  {
                                                      var info = o.CopyInfo();
                                                      // Pre-separated pages add all of their SepColor
                                                      // entries and other pages add a single "All" entry,
                                                      // so Colors can be longer than the page count.
                                                      if (info.isPreSeparated)
                                                          return info.SepColor;
                                                      else
                                                          return Enumerable.Repeat("All",1);
                                                  }).ToArray();

                var ret = new SepInfoResult
                              {
                                  Min = 1,
                                  Max = pages.Count(),
                                  PdlFile = pdf.PathName,
                                  Colors = colors,
                              };
                return new RetSepInfo {Info = ret};
            }       
        }
    }
}
