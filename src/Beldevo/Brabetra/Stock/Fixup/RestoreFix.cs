/*
 * Rewrites resource names from a restored backup so they point into the target job's folders.
 * ResourceFix and DotFix each wrap the IRestoreFix chain in ExtMain, and in Init wrap the
 * IFixupResource chain with a PDFFix or DotPreFix whose Next is the handler built before it. The
 * inner fixers switch on the resource type code, build a new name from the job path, its Pages
 * folder or the server Marks folder, and keep or restore the old name when the new one is already
 * used by an earlier resource in the list. DotFix.Fixup also renames type 12 resources and their
 * dependents in the database for every mapped job, then calls the base fixup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using System.IO;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;
using Resource = Beldevo.Brabetra.DB.Resource;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Beldevo.Brabetra.Stock.Fixup
{
    [ElecrocExtension]
    class ResourceFix : Backup.RestoreFix
    {
        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // Here base.Init runs before the wrap, whereas DotFix wraps first and calls base.Init
            // afterwards.
            base.Init(ctx);
            ctx.Wrap<IFixupResource>(0, (o, call) => new PDFFix
            {
                Next = (IFixupResource)call(o)
            });
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The delegate builds the previous IRestoreFix through call and places it behind the
            // new ResourceFix as Next.
            hub.Wrap<Backup.IRestoreFix>(0, (o, call) =>
                new ResourceFix
                {
                    Next = (Backup.IRestoreFix)call(o)
                });
        }

        class PDFFix : FixupResource
        {

            void FixFile(PDFFile file, ISystemPath sysPath)
            {
                var mark = System.IO.Path.GetFileName(file.PathName);
                var sys = sysPath.JobPath(file.JobID());
                if (file.NodeID() != -1)
                {
                    sys = System.IO.Path.Combine(sys, "Pages");
                    sys = System.IO.Path.Combine(sys, mark);
                    file.Name = PDFFile.BuildName(sys);
                }
                else
                {
                    var str = file.PathName.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries).Skip(3).ToArray();
                    sys = System.IO.Path.Combine(sys, string.Join("\\", str));
                    file.Name = PDFFile.BuildName(sys);
                }
            }

            void FixPage(PageFile page, ISystemPath sysPath)
            {
                var mark = System.IO.Path.GetFileName(page.PathName);
                var sys = sysPath.JobPath(page.JobID());
                // A path ending in a separator has an empty file name, and the page is left
                // unchanged.
                if (mark.Length == 0) return;
                if(page.NodeID() != -1)
                {
                    sys = System.IO.Path.Combine(sys, "Pages");
                    sys = System.IO.Path.Combine(sys, mark);
                    page.Name = PageFile.BuildName(sys, page.PageNo);
                }
                else
                {
                    var str = page.PathName.Split(new string[]{"\\"}, StringSplitOptions.RemoveEmptyEntries).Skip(3).ToArray();
                    sys = System.IO.Path.Combine(sys, string.Join("\\", str));
                    page.Name = PageFile.BuildName(sys, page.PageNo);
                }
            }

            /// <summary>
            /// Custom marks move under ServerRoot\Marks by file name, regardless of the job.
            /// </summary>
            void FixCustomMark(PageFile page, ISystemPath sysPath)
            {
                var mark = System.IO.Path.GetFileName(page.PathName);
                var sysRoot = sysPath.ServerRoot;
                sysRoot = System.IO.Path.Combine(sysRoot, "Marks");
                sysRoot = System.IO.Path.Combine(sysRoot, mark);
                page.Name = PageFile.BuildName(sysRoot, page.PageNo);
            }


            void FixProcessMark(PageFile page, ISystemPath sysPath)
            {
                var sysRoot = sysPath.JobPath(page.JobID());
                var sysRoot2 = page.PathName;
                if (System.IO.Path.IsPathRooted(sysRoot2))
                {
                    // A rooted path is cut after the job folder, e.g. "D:\Jobs\J1\Marks\m.pdf":
                    // "\Jobs\" is at 2, the next backslash searched from 10 is at 10, leaving
                    // "Marks\m.pdf"; relative paths are appended to the job path unchanged.
                    var i = sysRoot2.IndexOf("\\Jobs\\");
                    i = sysRoot2.IndexOf('\\', i + 8);
                    sysRoot2 = sysRoot2.Substring(i + 1);
                }
                sysRoot = System.IO.Path.Combine(sysRoot, sysRoot2);
                page.Name = PageFile.BuildName(sysRoot, page.PageNo);
            }


            void FixPreflight(PreflightReport report, ISystemPath sysPath)
            {
                var docName = System.IO.Path.GetFileName(report.PathName);
                var sys = sysPath.JobPath(report.JobID());
                sys = System.IO.Path.Combine(sys, "Pages");
                sys = System.IO.Path.Combine(sys, docName);
                // Preflight reports change PathName rather than Name and always go under Pages.
                report.PathName = sys;
            }
            void FixComposerTpl(ComposerTpl tpl, ISystemPath sysPath)
            {
                var oldFileName = tpl.FileName;
                // Keeps the part from "Surfaces\" onward; if it is not found, LastIndexOf gives -1
                // and the whole old name is combined with the job path.
                var indexName = oldFileName.LastIndexOf(@"\Surfaces\");
                var sys = sysPath.JobPath(tpl.JobID());
                oldFileName = oldFileName.Substring(indexName + 1);
                sys = System.IO.Path.Combine(sys, oldFileName);
                tpl.FileName = sys;
            }
            public override void Fixup(IList<Resource> res)
            {
                var sysPath = ExtPoint.Services.Find<ISystemPath>();
                int i = 0;
                foreach (var item in res)
                {
                    var oldlName = item.Name;
                    // Only the listed type codes get a new name; type 9 and every other code keep
                    // theirs.
                    switch (item.Type)
                    {
                        case 4:
                            FixFile(new PDFFile(item), sysPath);
                            break;
                        case 2:
                        case 3:
                            FixPage(new PageFile(item), sysPath);
                            break;
                        case 161:
                            FixCustomMark(new PageFile(item), sysPath);
                            break;
                        case 162:
                            FixProcessMark(new PageFile(item), sysPath);
                            break;
                        case 163:
                            FixPreflight(new PreflightReport(item), sysPath);
                            break;
                        case 9:

                            break;
                    }
                    // If a resource earlier in the list already has the new name, the old name is
                    // put back; i is this item's position.
                    if (IsContainSameName(item.Name, res, i++))
                        item.Name = oldlName;
                }
                // The base fixup runs only after every item has been processed.
                base.Fixup(res);
            }

            /// <summary>
            /// Compares only entries before index, so index 0 always yields false.
            /// </summary>
            bool IsContainSameName(string tempName, IList<Resource> res, int index)
            {
                int i = 0;
                bool isContain = false;
                foreach (var item in res)
                {
                    if (i++ >= index)
                    {
                        break;
                    }

                    if (item.Name == tempName)
                    {
                        isContain = true;
                        break;
                    }
                }
                return isContain;
            }
        }
    }

    [ElecrocExtension]
    class DotFix : Backup.RestoreFix
    {
        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // DotPreFix receives this class's IsContainSameName, so both use the same
            // earlier-entries check.
            ctx.Wrap<IFixupResource>(0, (o, call) => new DotPreFix
            {
                Next = (IFixupResource)call(o),
                IsContainSameName = IsContainSameName
            });
            base.Init(ctx);
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<Backup.IRestoreFix>(32, (o, call) =>
                new DotFix
                {
                    Next = (Backup.IRestoreFix)call(o)
                });
        }
        //更改DB
        public override void Fixup(IKeyedFactory<Type, object> ctx)
        {
            Dictionary<int, string> dotPath = new Dictionary<int, string>();

            // The map's values are the restored job IDs whose resources are queried.
            var map = ctx.Find<Backup.MapRowID<Job>>();
            using (var db = DBContext.Default())
            {
                //查询所有网板资源
                var res = map.Map.Values.SelectMany(o => db.ResourcesFromJob(o).Where(e => e.Type == 12));

                int i = 0;
                foreach (var r in res)
                {
                    string basePath;
                    // The target folder is computed once per NodeID and cached in dotPath.
                    if (!dotPath.TryGetValue(r.NodeID, out basePath))
                    {
                        basePath = GetDotPath(r.NodeID);
                        dotPath[r.NodeID] = basePath;
                    }
                    var cs = r.ResDependBy();
                    int j = 0;
                    foreach (var oldFile in cs)
                    {

                        var dotFile = new DotFile(oldFile);

                        string docName = dotFile.FileName;
                        string sysRoot = Path.Combine(basePath, docName);
                        string docName2 = DotFile.BuildName(sysRoot, dotFile.Color);
                        // A dependent is renamed only when no earlier dependent already has the
                        // name and TryLoadByName finds no resource with it.
                        if (!IsContainSameName(docName2, cs.ToList(), j++) 
                            && db.TryLoadByName(docName2) == null)
                            dotFile.Name = DotFile.BuildName(sysRoot, dotFile.Color);
                        docName2 = DotFile.BuildPageName(sysRoot, dotFile.Color);
                        // The owner gets the page name for each dependent in turn, so the last one
                        // wins; i counts processed type 12 resources.
                        if (!IsContainSameName(docName2, res.ToList(), i))
                            r.Name = DotFile.BuildPageName(sysRoot, dotFile.Color);
                    }
                    i++;
                    // Changes are submitted after each resource, and once more after the loop.
                    db.SubmitChanges();
                }
                db.SubmitChanges();
            }
            base.Fixup(ctx);
        }

        bool IsContainSameName(string tempName, IList<Resource> res,int index)
        {
            int i = 0;
            bool isContain = false;
            foreach (var item in res)
            {
                if (i++ >= index)
                {
                    break;
                }

                if (item.Name == tempName)
                {
                    isContain = true;
                    break;
                }
            }
            return isContain;
        }

        private string GetDotPath(int nodeID)
        {
            // A node with a JtpID gets the share \\<machine>\Output_FrameBmp\<job name>; creation
            // errors are ignored, and other nodes use the job path.
            var db = DBContext.Current;
            var node = (IJTPNode)db.LoadNode(nodeID);
            if (node.JtpID != null)
            {
                var jtp = node.JTP;
                var job = node.NodeJob();
                var path = string.Format("\\\\{0}\\Output_FrameBmp\\{1}", jtp.MachineName, job.JobName);
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                { }
                return path;
            }
            return ExtPoint.Services.Find<ISystemPath>().JobPath(node.JobID);
        }

        class DotPreFix : FixupResource
        {
            /// <summary>
            /// Set by DotFix.Init; if it is not set, Fixup throws a NullReferenceException on the
            /// first type 12 or 13 item.
            /// </summary>
            public Func<string, IList<Resource>, int, bool> IsContainSameName;
            public override void Fixup(IList<Resource> res)
            {
                var sysPath = ExtPoint.Services.Find<ISystemPath>();
                int i = 0;
                foreach (var item in res)
                {
                        switch (item.Type)
                        {
                            // Type 12 pages move into the job folder by file name, and type 13
                            // files get job-path names built with their color.
                            case 12:
                                var page = new DotFilePage(item);
                                var name = Path.GetFileName(page.PageName);
                                var oldName = Path.Combine(sysPath.JobPath(page.JobID()), name);
                                if (!IsContainSameName(oldName, res, i))
                                    page.Name = Path.Combine(sysPath.JobPath(page.JobID()), name);
                                break;
                            case 13:
                                var dot = new DotFile(item);
                                string dotName = dot.FileName;
                                dotName = Path.Combine(sysPath.JobPath(dot.JobID()), dotName);
                                string dotOldName = DotFile.BuildName(dotName, dot.Color);
                                if (!IsContainSameName(dotOldName, res, i))
                                    dot.Name = DotFile.BuildName(dotName, dot.Color);
                                break;
                        }
                    // i counts every item, so the duplicate check covers all earlier resources of
                    // any type.
                    i++;
                }
                base.Fixup(res);
            }
        }
    }
}
