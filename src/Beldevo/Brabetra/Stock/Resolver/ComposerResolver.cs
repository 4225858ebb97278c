/*
 * Resolves resources of type CPF: wraps them as ComposerTpl, permits breaking a dependency only
 * while another remains, and deletes the template files after a chain delete. Registration waits
 * for the resolver finder, re-subscribing to the server's reinit event when the finder is not
 * there yet.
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
    public class ComposerResolver : ResResolver, IResResolver {
        public IResource Wrap(Resource res) {
            return new ComposerTpl(res);
        }

        public bool BreakDepend(Resource res, Resource resDependOn) {
            // A dependency is broken only when there are at least two, so the last one is kept;
            // the return value tells whether anything was broken.
            if (res.ResDependOn().Count() > 1) {
                base.BreakDepend(res, resDependOn);
                return true;
            }
            return false;
        }

        public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
            base.ChainDelete(res, ctx);

            // File removal is deferred to the context callback, and every exception in it is
            // swallowed.
            ctx.RegisterFlawAware(() => {
                var composer = new ComposerTpl(res);
                try {
                    File.Delete(composer.FileName);
                    composer.DelLayoutXmlFile();
                }
                catch {

                }
            });
        }

        static void InitCall(object src, ServerInitEventArgs args) {
            var finder = ExtPoint.Services.Find<IResResolverFinder>();

            if (finder == null) {
                // InitCall re-subscribes itself and returns, so registration is retried on the
                // next init pass.
                args.Reinit += new EventHandler<ServerInitEventArgs>(InitCall);
                return;
            }

            var resolver = new ComposerResolver();
            finder.Register((int)StockType.CPF, resolver);
        }

        static void ExtMain(IKeyedFactory<Type, object> hub) {
            hub.Connect<ServerInitEventArgs>(InitCall);
        }
    }
}
