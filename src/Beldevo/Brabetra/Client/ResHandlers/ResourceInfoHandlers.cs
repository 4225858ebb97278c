/*
 * Supplies detail, hierarchy and sorting for Surface resources. ExtMain registers an InfoHandler
 * under the Surface resource type once the keyed handler packager service can be found. DetailInfo
 * turns the surface's parsed name into a folder path under the job directory. It also adds a
 * replacement name if one was recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.ResHandlers
{
    [ElecrocExtension()]
    class SurfaceHandlers
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var keyed = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>();
                // Returns false while the packager service is missing; true only after
                // registering.
                if (keyed == null) return false;
                keyed.Register(ResourceType.Surface.ToInt(), new InfoHandler());
                return true;
            });
        }

        class InfoHandler : IResourceInfoHandler
        {
            public ResInfoDetail DetailInfo(IResource res)
            {
                var path = ExtPoint.Services.Find<ISystemPath>().JobPath(res.JobID());
                var sur = (Surface)res;
                var id = sur.ParseName();
                var pagename = id.PrevImgName();
                string rpname = null;
                var infos = sur.CopyInfo().ExtInfos;
                // ReplacedByName is optional; rpname stays null when the extended info lacks it.
                if (infos.ContainsKey(ExtInfoKey.ReplacedByName.ToString()))
                    rpname = infos[ExtInfoKey.ReplacedByName.ToString()].ToString();
                // The last underscore part of the preview name is dropped, e.g. "S1_F_p" becomes
                // "S1_F", giving the folder under "Surfaces".
                pagename = pagename.Substring(0, pagename.LastIndexOf('_'));
                path = string.Format("{0}\\Surfaces\\{1}", path, pagename);
                return new SurfaceDetail
                {
                    SigNo = id.SigNo,
                    SheetNo = id.SheetNo,
                    isBack = id.IsBack,
                    PathName = path,
                    DisplayName = sur.Label,
                    ReplacedByName = rpname,
                };
            }

            public IResource Parent(IResource res)
            {
                // A surface is its own parent.
                return res;
            }

            /// <summary>
            /// Surfaces have no children, so this yields nothing.
            /// </summary>
            public IEnumerable<IResource> Children(IResource res)
            {
                yield break;
            }

            public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent)
                where T : IResSortBox
            {
                switch (type)
                {
                    // Sorts by the parsed surface name; any other sort type than name or time
                    // keeps the input order.
                    case ResSortType.Suface: return res.OrderBy(o => ((Surface)o.Resource).ParseName(), descent);
                    case ResSortType.Time: return res.OrderByTimeDef(descent);
                    default: return res;
                }
            }
        }
    }
}
