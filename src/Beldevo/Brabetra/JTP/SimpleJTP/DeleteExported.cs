/*
 * For job tickets of type 色版输出, removes the database records of the per-color dot files built from
 * a TIFF page once an export step has succeeded. DeleteTiffExt handles SimpleJTPInitArgs, reads
 * the ticket's JTPClass from the cache and installs PIDeleteExported on the slave. When the host
 * starts, that plugin chains DeleteFilter. The filter then wraps the ISimpleProc already in the
 * work item's context with DoDelete. DoDelete runs the wrapped processor first and deletes only
 * when it returned 0 and DelDotFile is set.
 */
using System;
using System.Linq;
using Beldevo.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP.DotExport;
using Beldevo.Brabetra.Stock.AtomicRes;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [global::System.Serializable]
    class PIDeleteExported : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        { 
            // The filter is chained in the Starting handler, not here, so it is added only when
            // the host starts.
            host.Starting+=(o,a)=>
            {
                host.Filters().Chain<IFilter>(new DeleteFilter());
            };
        }

        public void Shutdown(IProcessHost host)
        { }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {  }

        class DoDelete : ISimpleProc
        {
            public ISimpleProc Next { get; set; }

            /// <summary>
            /// Builds one dot-file name per color from that color's PathName and deletes each
            /// record found by name; names with no record are skipped.
            /// </summary>
            static void DeleteTiff(ITiffPage tiff)
            {
                var del = ExtPoint.Services.Atomic<AtomicDB>().Find<Delete>();
                var names = from c in tiff.Colors
                            select DotFile.BuildName(tiff[c].PathName, c);
                using (var db = DBContext.Default())
                {
                    foreach (string n in names)
                    {
                        var r = db.TryLoadByName(n);
                        if (r != null)
                            del(r.ID);
                    }
                }
            }
            public int Process(SimpleHost hold, ref SimpleProcItem param)
            {
                // The wrapped processor always runs first, so nothing is deleted before its work
                // is done, and its code is returned unchanged.
                var uc = Next.Process(hold, ref param);

                if (uc == 0)
                {
                    // param.param must be a TiffExportParam here; the cast throws for any other
                    // type.
                    var p = (TiffExportParam)param.param;
                    if (p.DelDotFile)
                        DeleteTiff(p.Source);
                }

                return uc;
            }
        }

        class DeleteFilter : Filter
        {
            public override int Ordinal
            {
                get { return 64; }
            }

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                base.Init(item, ctx);
                // The right-hand side is evaluated before the indexer is assigned, so Find returns
                // the previous processor and DoDelete chains in front of it.
                ctx[typeof(ISimpleProc)] = new DoDelete
                {
                    Next = ctx.Find<ISimpleProc>(),
                };
            }
        }
    };

    [BrabetraExtension]
    internal class DeleteTiffExt
    {
        static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            hub.Connect<SimpleJTPInitArgs>((o, a) =>
                {
                    var jtp = a.JTP.Slave;

                    using (var db = DBContext.Default())
                    {
                        var j = ExtPoint.Services.Find<global::Brabetra.Cache.IIntKeyCache<JTPClass>>().Get(a.JTPID);
                        // Any other ticket type gets no delete plugin.
                        if (j.JTPType == (byte)JTPType.色版输出)
                            jtp.Install(new PIDeleteExported());
                    }
                });
        }
    };
}
