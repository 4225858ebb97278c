/*
 * Resolves preflight report resources: wraps them as PreflightReport, never breaks a dependency,
 * and deletes the report and navigation PDF after a chain delete.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using System;
using System.IO;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Stock.Resolver {
    [ElecrocExtension]
    public class PreflightResolver : ResResolver, IResResolver {
        public IResource Wrap(Resource res) {
            return new PreflightReport(res);
        }

        public bool BreakDepend(Resource res, Resource resDependOn) {
            return false;
        }

        public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
            base.ChainDelete(res, ctx);

            ctx.RegisterFlawAware(() => {
                var report = new PreflightReport(res);
                try {
                    File.Delete(report.PathName);
                    // Only a missing directory is caught; if the first delete throws it, the
                    // second file is not attempted.
                    File.Delete(report.ReportNaviPDF);
                }
                catch (DirectoryNotFoundException) {

                    return;
                }
            });
        }

        static void ExtMain(IKeyedFactory<Type, object> hub) {
            ExtPoint.InitCall(() => {
                var finder = ExtPoint.Services.Find<IResResolverFinder>();

                // Returning false means the finder was not available yet; true means the resolver
                // was registered.
                if (finder == null) return false;

                finder.Register((int)StockType.PreflightReport, new PreflightResolver());
                return true;
            });
        }
    }
}
