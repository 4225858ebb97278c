/*
 * Two resolvers let the resource layer wrap database rows as DotFile or DotFilePage objects. The
 * dot-file resolver also handles deletion: it removes the dot file's file and row, a plate's
 * ticket and mark files, the page once it holds no dot files, and, through a callback handed to
 * the context, the preview and Dow files. Registration happens when the server init event reaches
 * InitCall, which retries on Reinit while no resolver finder is available.
 */
using System;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    namespace Resolver
    {
        public class DotPageResolver : ResResolver, IResResolver
        {
            public IResource Wrap(Resource res)
            {
                return new DotFilePage(res);
            }
        }

        [ElecrocExtension]
        public class DotFileResolver : ResResolver, IResResolver
        {
            public IResource Wrap(Resource res)
            {
                return new DotFile(res);
            }

            public new bool BreakDepend(Resource res, Resource resDependOn)
            {
                // A dot file's link to its page is never broken through this resolver; any other
                // dependency follows the base rule.
                if (resDependOn.Type == (byte)ResTypes.DotFilePage)
                    return false;
                return base.BreakDepend(res, resDependOn);
            }

            public new void ChainDelete(Resource res, IDeleteContext<Resource> ctx)
            {
                DotFile dot = new DotFile(res);
                // The page is fetched before the base deletion runs; DotPage needs exactly one
                // parent link.
                DotFilePage page = dot.DotPage;

                ctx.DeleteFile(dot.PathName);
                base.ChainDelete(res, ctx);

                if (page.DBRow.Node.NodeType == (int)ResSubTypes.ResType.NORMAL_PLATE)
                {
                    // The ticket and mark files are deleted here at once, and any failure is
                    // ignored, unlike the deletions handed to the context.
                    string ticketFile = page.PageName + "_ticket.txt";
                    if (File.Exists(ticketFile))
                    {
                        try
                        {
                            File.Delete(ticketFile);
                        }
                        catch
                        { }
                    }

                    string marks = page.PageName + "_RipMark.pdf";
                    if (File.Exists(marks))
                    {
                        try
                        {
                            File.Delete(marks);
                        }
                        catch
                        { }
                    }

                }

                if (!page.Pane.Any())
                    ctx.Delete(page.DBRow);

                // Registered with the context rather than run here. The paths drop the extension,
                // so a/p_Cyan.tif gives a/p_Cyan_Pre.jpg and a/p_Cyan.Dow.
                ctx.RegisterFlawAware(() =>
                    {
                        string pathName = dot.PathName;
                        pathName = Path.ChangeExtension(pathName, null);
                        ctx.DeleteFile(pathName + "_Pre.jpg");
                        ctx.DeleteFile(pathName + ".Dow");
                    });
            }

            static void InitCall(object src, ServerInitEventArgs args)
            {
                var finder = ExtPoint.Services.Find<IResResolverFinder>();
                // When no finder exists yet, InitCall reattaches itself to Reinit and tries again
                // then.
                if (finder == null)
                    args.Reinit += InitCall;
                else
                {
                    finder.Register((int)ResTypes.DotFile, new DotFileResolver());
                    finder.Register((int)ResTypes.DotFilePage, new DotPageResolver());
                }
            }

            static void ExtMain(IKeyedFactory<Type, object> hub)
            {
                hub.Connect<ServerInitEventArgs>(InitCall);
            }
        }
    }
}
