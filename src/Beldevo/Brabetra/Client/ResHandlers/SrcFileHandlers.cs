/*
 * Registers, under key 1, a resource info handler for source files and a job resource handler that
 * lists a job's source files. The two registrations are separate InitCall callbacks, each
 * returning false when its packager service is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.ResHandlers
{
    [ElecrocExtension]
    class SrcFileHandlers
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var kp = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>();
                if (kp == null)
                    return false;
                var rh = new InfoHandler();
                kp.Register(1, rh);
                return true;
            });


            ExtPoint.InitCall(() =>
            {
                var kp = ExtPoint.Services.Find<IKeyedPackager<int, IJobResHandler>>();
                if (kp == null)
                    return false;
                var rh = new JobPDLHandler();
                kp.Register(1, rh);
                return true;
            });

        }
        class InfoHandler : IResourceInfoHandler
        {
            public ResInfoDetail DetailInfo(Stock.IResource res)
            {
                SrcFile pdl = (SrcFile)res;
                return new SrcFileDetail()
                {
                    PathName = pdl.PathName
                };
            }

            public Stock.IResource Parent(Stock.IResource res)
            {
                // A source file is its own parent and has no children.
                return res;
            }

            public IEnumerable<Stock.IResource> Children(Stock.IResource res)
            {
                yield break;
            }

            /// <summary>
            /// Name sort uses FileName and time sort the shared time ordering; other sort types
            /// leave the order unchanged.
            /// </summary>
            public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool rev) where T : IResSortBox
            {
                switch (type)
                {
                    case ResSortType.Name:
                        return res.OrderByNameDef(o => ((SrcFile)o.Resource).FileName, rev);
                    case ResSortType.Time:
                        return res.OrderByTimeDef(rev);
                    default:
                        return res;
                }
            }
        }
        class JobPDLHandler : IJobResHandler
        {
            /// <summary>
            /// Selects resources of type 1 and the nodes of the job, maps the nodes to resource ids
            /// with RefResID, joins them with those resources and wraps the rows with MassWrap.
            /// </summary>
            public IEnumerable<Stock.IResource> JobResAll(DBContext db, int jobID)
            {
                var srcFiles = (from id in db.Resources()
                                where id.Type == 1
                                select id).AsQueryable();
                var nodes = (from nid in db.Nodes()
                             where nid.JobID == jobID
                             select nid).AsQueryable();
                return nodes.RefResID().JoinResource(srcFiles).MassWrap();
            }
        }
    }
}
