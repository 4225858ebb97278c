/*
 * Registers resource info handlers for dot files under key 13 and for dot file pages under key 12
 * with the keyed packager of IResourceInfoHandler. Each handler casts the resource to its own
 * type, so a resource of another type throws InvalidCastException. Files report color and path,
 * have their page as parent and no children. Pages report names, pane colors, layout info and
 * display data parsed from the label, have themselves as parent and their panes as children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Client.ResHandlers
{
    [ElecrocExtension]
    class DotHandlers
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The callback returns false while no packager service is found and true once both
            // handlers are registered.
            ExtPoint.InitCall(() =>
            {
                var kp = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>();
                if (kp == null)
                    return false;
                kp.Register(13, new DotFileInfoHandler());
                kp.Register(12, new DotPageInfoHandler());
                return true;
            });
            
        }
        class DotFileInfoHandler : IResourceInfoHandler
        {
            public ResInfoDetail DetailInfo(IResource res)
            {
                DotFile pdl = (DotFile)res;
                return new DotFileDetail()
                {
                    Color = pdl.Color,
                    PathName = pdl.PathName
                };
            }

            public IResource Parent(IResource res)
            {
                return ((DotFile)res).DotPage;
            }

            public IEnumerable<IResource> Children(IResource res)
            {
                yield break;
            }

            /// <summary>
            /// Name sort uses FileName, time sort uses the shared time ordering, and any other sort
            /// type returns the input unchanged.
            /// </summary>
            public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent) where T : IResSortBox
            {
                switch (type)
                {
                    case ResSortType.Name:
                        return res.OrderByNameDef(o => ((DotFile)o.Resource).FileName, descent);
                    case ResSortType.Time:
                        return res.OrderByTimeDef(descent);
                    default:
                        return res;
                }
            }
        }
        class DotPageInfoHandler : IResourceInfoHandler
        {
            public ResInfoDetail DetailInfo(IResource res)
            {
                DotFilePage dp = (DotFilePage)res;
                var i = dp.CopyInfo();
                string[] colors = dp.Pane.Select(o => o.Color).ToArray();
                // The label holds a display type on its first line and display names on the rest:
                // "2\nA\nB" gives DisplayType 2 and names A and B. A non-numeric first line makes
                // int.Parse throw FormatException.
                var detail = dp.Label.Split('\n');
                var displayType = int.Parse(detail[0]);
                string[] displayName = detail.Skip(1).ToArray();
                return new DotPageDetail()
                {
                    PageName = dp.PageName,
                    Colors = colors,
                    BBox = i.BBox,
                    ResX = i.ResX,
                    ResY = i.ResY,
                    isInner = i.IsInner,
                    DisplayType = displayType,
                    DisplayName = displayName
                };
            }

            public IResource Parent(IResource res)
            {
                // A page is its own parent.
                return res;
            }

            public IEnumerable<IResource> Children(IResource res)
            {
                DotFilePage dp = (DotFilePage)res;
                return dp.Pane.Cast<IResource>();
            }

            public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent) where T : IResSortBox
            {
                switch (type)
                {
                    case ResSortType.Name:
                        // Pages sort by PageName.
                        return res.OrderByNameDef(o => ((DotFilePage)o.Resource).PageName, descent);
                    case ResSortType.Time:
                        return res.OrderByTimeDef(descent);
                    default:
                        return res;
                }
            }
        }
    }
}
