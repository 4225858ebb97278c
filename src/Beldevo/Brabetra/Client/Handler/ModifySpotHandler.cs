/*
 * Applies spot color edits to one page or to all pages related to it, then replaces a named custom
 * spot table. GetRelatedPages decides which pages count as related: pages of the same PDF file,
 * pages from the same PDL file on the same node, or resources of types 2 and 3 under the page's
 * dependency roots. Page edits run in one transaction first. The spot table update comes
 * afterwards, outside that transaction.
 */
using Beldevo.Brabetra.Stock;
using System.Linq;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(ModifySpot))]
    internal class ModifySpotHandler : RequestHandlerNR<ModifySpot>
    {
        public override void Process(ModifySpot msg)
        {
            DBExtension.AutoCommit(new DBTrans(), msg, (db, arg) =>
                                                         {
                                                             // The cast throws if the resource loaded for this ID
                                                             // is not a PageFile.
                                                             var page = (PageFile) db.Load(arg.ResID);
                                                             var modifyPages = msg.UpdateAll
                                                                                   ? page.GetRelatedPages()
                                                                                   : new List<PageFile> {page};
                                                             foreach (PageFile pageFileObject in modifyPages)
                                                             {
                                                                 PagePDFInfo pagePDFInfoObject = pageFileObject.CopyInfo();
                                                                 //设置页面使用方法
                                                                 pagePDFInfoObject.SpotUsage = msg.Usage;
                                                                 // Only spots already present in the page's Spots are
                                                                 // updated; client spot names the page lacks are
                                                                 // skipped.
                                                                 foreach (var clientSpot in msg.SpotInPage)
                                                                 {
                                                                     if (pagePDFInfoObject.Spots.ContainsKey(clientSpot.name))
                                                                         pagePDFInfoObject.AddSpot(clientSpot.name, clientSpot.c,
                                                                                                  clientSpot.m, clientSpot.y, clientSpot.k);
                                                                 }
                                                                 pageFileObject.SetInfo(pagePDFInfoObject);
                                                             }
                                                             // Changes are submitted explicitly inside the lambda
                                                             // before it returns.
                                                             db.SubmitChanges();

                                                             return 0;
                                                         });

            // Each client special color is copied field by field into a SpotRec, and the array
            // replaces the custom spots of the category named CatName.
            var spotRecs = msg.SpecialColor.Select(o =>
                                                   new SpotRec
                                                       {
                                                           name = o.name,
                                                           angle = o.angle,
                                                           output = o.output,
                                                           c = o.c,
                                                           m = o.m,
                                                           y = o.y,
                                                           k = o.k
                                                       }).ToArray();

            DBSvc.SpotTable.UpdateCustomSpot(msg.CatName, spotRecs);
        }
    }

    internal static class ModifySpotExtension
    {
        /// <summary>
        /// The first source the page has decides the result: pages of its PDFFile, then PdlFile
        /// dependants on the same node, then the dependency tree.
        /// </summary>
        internal static IEnumerable<PageFile> GetRelatedPages(this PageFile page)
        {
            if (page.PDFFile != null)
            {
                var file = page.PDFFile;
                return file.Pages;
            }
            if (page.PdlFile != null)
            {
                // Sources that depend on the PDL file are filtered to the page's node and cast to
                // PageFile.
                return page.PdlFile.DependBy<SrcFile>()
                    .Where(o => o.NodeID() == page.NodeID())
                    .Cast<PageFile>();
            }
            // Walks every node under each PageFile root and keeps resource types 2 and 3 before
            // casting them to PageFile.
            return 
                (from root in page.DependRoots<PageFile>()
                from node in root.DependByTree<IResource>()
                where node.ResType == 2 || node.ResType == 3
                select node).Cast<PageFile>();
        }
    }
}
