/*
 * Resolves Surface resources. Chain delete breaks and deletes the PageFile dependencies, removes
 * the surface's PDF, then defers deletion of the preview image.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Stock.Resolver {
    [ElecrocExtension]
    public class SurfaceResolver : ResResolver, IResResolver {

        private void DeleteSurfacePdf(Resource res) {
            DBTrans.Snapshot().AutoCommit(db => {
                // A result of -1 means the surface has no PDF resource.
                var pdfRes = db.PdfResourceID(res.ID, res.NodeID, res.JobID);

                if (pdfRes == -1) return;

                var pdf = db.ResourceFromID(pdfRes);
                if (pdf.Type == (int)StockType.SurfacePDF) {
                    // Only the first line of the name is used as the file path.
                    var pathName = pdf.Name.Split('\n')[0];

                    File.Delete(pathName);
                    db.DeleteResource(pdfRes);
                }
                else if (pdf.Type == (int)StockType.PDFPage) {
                    var pdfFile = pdf.ResDependOn().FirstOrDefault().ID;
                    var pdfres = db.ResourceFromID(pdfFile);
                    // Counted before the dependency is broken, so the count includes this page; a
                    // count of 1 means this page is the only one using the PDF.
                    var count = pdfres.ResDependBy().Count();

                    // 如果PDF的Page还被其他资源引用着则不能删除
                    pdf.DefaultBreakDepend(pdfres);
                    db.DeleteResource(pdfRes);

                    // Only then are the PDF file and its record deleted as well.
                    if (count == 1) {
                        var pathName = pdfres.Name.Split('\n')[0];
                        File.Delete(pathName);

                        db.DeleteResource(pdfFile);
                    }
                }

                db.SubmitChanges();
            });
        }

        public IResource Wrap(Resource res) {
            return new Surface(res);
        }

        public bool BreakDepend(Resource res, Resource resDependOn) {
            return false;
        }

        public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
            var depends = res.ResDependOn().Where(r => r.Type == (int)StockType.PageFile);
            // ToArray copies the query first because breaking a dependency changes the collection
            // it reads.
            foreach (var pageFile in depends.ToArray()) {
                res.DefaultBreakDepend(pageFile);
                ctx.Delete(pageFile);
            }

            //PDF的清理
            DeleteSurfacePdf(res);

            base.ChainDelete(res, ctx);
            // The preview path is JobPath/Surfaces/<preview name>, built now so the deferred
            // callback only needs the string.
            string file = ExtPoint.Services.Find<ISystemPath>().JobPath(res.JobID);

            var surface = new Surface(res);
            file = Path.Combine(file, "Surfaces");
            file = Path.Combine(file, surface.PrevImgName());

            ctx.RegisterFlawAware(() => {
                ctx.DeleteFile(file);
            });
        }

        static void InitCall(object src, ServerInitEventArgs args) {
            var finder = ExtPoint.Services.Find<IResResolverFinder>();

            if (finder == null) {
                args.Reinit += new EventHandler<ServerInitEventArgs>(InitCall);
                return;
            }

            var resolver = new SurfaceResolver();
            finder.Register((int)StockType.Surface, resolver);
        }

        static void ExtMain(IKeyedFactory<Type, object> hub) {
            hub.Connect<ServerInitEventArgs>(InitCall);
        }
    }
}
