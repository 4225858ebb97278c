/*
 * Adds three restore fixers that walk the nodes of every job in the context's MapRowID<Job> and
 * patch their parameter XML. The first rewrites template file names into the job's imposetpl
 * folder. The second merges each JTP node's parameter file with its template's XML file. The third
 * points file paths in curve, color, preflight and rendering settings at the local server's
 * machine name and adjusts a few separation and proof attributes. Each fixer gets the previous
 * registration as Next and calls base.Fixup after its own work.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Stock.Fixup
{
    [ElecrocExtension(ExtMethod.ExtMain)]
    class NodeFix
    {
        /// <summary>
        /// Each Wrap builds a fixer whose Next is whatever call(o) returns for the existing
        /// registration. The numbers 512, 256 and 512 are passed to Wrap as given.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IRestoreFix>(512, (o, call) => new ImpoTPLFix { Next = (IRestoreFix)call(o) });
            hub.Wrap<IRestoreFix>(256, (o, call) => new ParamFix { Next = (IRestoreFix)call(o) });
            hub.Wrap<IRestoreFix>(512, (o, call) => new PathFix { Next = (IRestoreFix)call(o) });
        }
        class ImpoTPLFix : RestoreFix
        {
            /// <summary>
            /// Touches only nodes of type 9 or 69 from all mapped jobs.
            /// </summary>
            public override void Fixup(IKeyedFactory<Type, object> ctx)
            {
                var ext = ExtPoint.Services.Find<ISystemPath>();
                var mapJob = ctx.Find<MapRowID<Job>>();
                var db = DBContext.Default();

                // The map's values are the job keys that NodesFromJob takes, and the nodes of all
                // mapped jobs are flattened into one sequence.
                foreach (var o in mapJob.Map.Values.SelectMany(o => db.NodesFromJob(o).Where(e => e.NodeType == 9 || e.NodeType == 69)))
                {
                    IJTPNode nd = (IJTPNode)o.WrapNode();
                    // An exception while editing one node is swallowed, so the remaining nodes are
                    // still processed.
                    try
                    {
                        var param = nd.Parameter;
                        var files = param.SelectNodes(".//FZ_TemplateList/FileSpec");
                        // The target folder is built per node from that node's own JobID.
                        var path = ext.JobPath(o.JobID);
                        path = Path.Combine(path, "imposetpl");

                        foreach (XmlElement fn in files)
                        {
                            // Only the file name is kept and placed under <job path>\imposetpl.
                            // For example, FileName C:\old\a.tpl on job path D:\jobs\5 becomes
                            // D:\jobs\5\imposetpl\a.tpl.
                            var pathName = Path.GetFileName(fn.GetAttribute("FileName"));
                            pathName = Path.Combine(path, Path.GetFileName(pathName));
                            fn.SetAttribute("FileName", pathName);
                        }

                        nd.Parameter = param;
                    }
                    catch
                    {}
                }

                // base.Fixup runs only after every matching node has been handled.
                base.Fixup(ctx);
            }
        }

        /// <summary>
        /// 目前替换计算，多结点确认一个参数文件
        /// </summary>
        class ParamFix : RestoreFix
        {
            /// <summary>
            /// Visits every node of the mapped jobs except types 401, 301 and -1. For each node
            /// with a JtpID, it merges the JTP's XML file with the node's own parameter file.
            /// </summary>
            public override void Fixup(IKeyedFactory<Type, object> ctx)
            {
                var mapJob = ctx.Find<MapRowID<Job>>();
                var db = DBContext.Default();

                foreach (var newNode in mapJob.Map.Values.SelectMany(o => db.NodesFromJob(o)))
                {
                    if (newNode.NodeType == 401 || newNode.NodeType == 301 || newNode.NodeType == -1)
                    {
                        continue;
                    }

                    var nd = (IJTPNode)newNode.WrapNode();

                    // Nodes without a JtpID are skipped.
                    if (nd.JtpID != null)
                    {
                        // The node file path is JobPath with Node{NodeID}.xml appended directly,
                        // e.g. NodeID 7 gives JobPath followed by Node7.xml.
                        var newpath = ExtPoint.Services.Find<ISystemPath>().JobPath(newNode.JobID) + String.Format("Node{0}.xml", newNode.NodeID);

                        var newparam = nd.Parameter;
                        var oldpathName = nd.JTP.XmlPathName;

                        var oldxml = new XmlDocument();
                        var newxml = new XmlDocument();

                        // Both files must load. A load failure is not caught in this method, so it
                        // leaves Fixup before base.Fixup is reached.
                        oldxml.Load(oldpathName);
                        newxml.Load(newpath);

                        XMLDiff.Merge(oldxml, newxml, newpath);
                    }
                }

                base.Fixup(ctx);
            }
        }
    
        class PathFix : RestoreFix
        {
            public override void Fixup(IKeyedFactory<Type, object> ctx)
            {
                var ext = ExtPoint.Services.Find<ISystemPath>();
                var mapJob = ctx.Find<MapRowID<Job>>();
                var db = DBContext.Default();

                // Only these seven node types are processed. All of them get the curve-pool and
                // ICC path rewrites; the type-specific blocks below handle 47, 160, 16 and
                // 164/165, and 162/163 curve sets.
                foreach (var o in mapJob.Map.Values.SelectMany(o => db.NodesFromJob(o).Where(e => e.NodeType == 162 || e.NodeType == 47
                    || e.NodeType == 160 || e.NodeType == 163
                    || e.NodeType == 16 || e.NodeType == 164 || e.NodeType == 165)))
                {
                    IJTPNode nd = (IJTPNode)o.WrapNode();
                    // As in the template fixer, an exception for one node is swallowed and the
                    // loop continues with the next node.
                    try
                    {
                        var param = nd.Parameter;
                        XmlElement fn = (XmlElement)param.SelectSingleNode(".//TransferCurvePool");
                        var path = ext.ServerRoot.ToString();
                        // path becomes the machine prefix of the server root. For
                        // \\srv\share\root, Substring(2) is srv\share\root, its first backslash is
                        // at 3, and 3 plus 2 gives 5, so path is \\srv.
                        path = path.Substring(0, path.Substring(2).IndexOf("\\") + 2);
                        if (fn != null)
                        {
                            foreach (XmlElement fp in fn.ChildNodes)
                            {
                                var pathName = fp.GetAttribute("Path").ToString();
                                // Paths that already start with the local machine prefix are left
                                // alone; all others get their machine name replaced.
                                if (!string.IsNullOrEmpty(pathName) && !pathName.StartsWith(path))
                                {
                                    fp.SetAttribute("Path", ReplateMachionName(path, pathName));
                                    // For types 162 and 163, TransferCurveSet and
                                    // GTransferCurveSet paths also get their segment at index 7
                                    // replaced with the node's JtpID, after the machine rewrite.
                                    if (o.NodeType == 162 || o.NodeType == 163)
                                    {
                                        if (fp.Name == "TransferCurveSet" || fp.Name == "GTransferCurveSet")
                                        {
                                            pathName = fp.GetAttribute("Path").ToString();
                                            fp.SetAttribute("Path", ReplateNodeID(o.JtpID.ToString(), pathName));
                                        }
                                    }
                                }
                            }
                        }

                        // The four ICC settings get the same machine-name rewrite as the curve
                        // paths, each checked on its own.
                        XmlElement fc = (XmlElement)param.SelectSingleNode(".//IccParams");
                        if (fc != null)
                        {
                            var filePath = fc.GetAttribute("DesICC").ToString();
                            if (!string.IsNullOrEmpty(filePath) && !filePath.StartsWith(path))
                            {
                                fc.SetAttribute("DesICC", ReplateMachionName(path, filePath));
                            }
                            filePath = fc.GetAttribute("RGBProVal").ToString();
                            if (!string.IsNullOrEmpty(filePath) && !filePath.StartsWith(path))
                            {
                                fc.SetAttribute("RGBProVal", ReplateMachionName(path, filePath));
                            }
                            filePath = fc.GetAttribute("CMYKProVal").ToString();
                            if (!string.IsNullOrEmpty(filePath) && !filePath.StartsWith(path))
                            {
                                fc.SetAttribute("CMYKProVal", ReplateMachionName(path, filePath));
                            }
                            filePath = fc.GetAttribute("GrayProVal").ToString();
                            if (!string.IsNullOrEmpty(filePath) && !filePath.StartsWith(path))
                            {
                                fc.SetAttribute("GrayProVal", ReplateMachionName(path, filePath));
                            }
                        }

                        if (o.NodeType == 47)
                        {
                            // For type 47, a non-empty FZ_OutputPrefix is copied to FZ_OutputName.
                            // FZ_OutputChangePrefix is copied to FZ_OutputRename even when it is
                            // empty, since GetAttribute returns an empty string for a missing
                            // attribute.
                            fn = (XmlElement)param.SelectSingleNode(".//SeparationControlParams ");
                            if (null != fn)
                            {
                                var fname = fn.GetAttribute("FZ_OutputPrefix").ToString();
                                if (!string.IsNullOrEmpty(fname))
                                {
                                    fn.SetAttribute("FZ_OutputName", fname);
                                }

                                var fnamep = fn.GetAttribute("FZ_OutputChangePrefix");
                                fn.SetAttribute("FZ_OutputRename", fnamep);
                            }

                        }
                        if (o.NodeType == 160)
                        {
                            // Type 160 gets the machine-name rewrite on curvePath.
                            fn = (XmlElement)param.SelectSingleNode(".//RenderingParams");
                            if (fn != null)
                            {
                                var fname = fn.GetAttribute("curvePath").ToString();
                                if (!string.IsNullOrEmpty(fname) && !fname.StartsWith(path))
                                {
                                    fn.SetAttribute("curvePath", ReplateMachionName(path, fname));
                                }
                            }
                        }

                        if (o.NodeType == 16)
                        {
                            // Type 16 gets the same rewrite on FZ_Preflight and FZ_Actionlist.
                            fn = (XmlElement)param.SelectSingleNode(".//PreflightRealmParams");
                            if (fn != null)
                            {
                                var fname = fn.GetAttribute("FZ_Preflight").ToString();
                                if (!string.IsNullOrEmpty(fname) && !fname.StartsWith(path))
                                {
                                    fn.SetAttribute("FZ_Preflight", ReplateMachionName(path, fname));
                                }
                                fname = fn.GetAttribute("FZ_Actionlist").ToString();
                                if (!string.IsNullOrEmpty(fname) && !fname.StartsWith(path))
                                {
                                    fn.SetAttribute("FZ_Actionlist", ReplateMachionName(path, fname));
                                }
                            }
                        }

                        if (o.NodeType == 164 || o.NodeType == 165)
                        {
                            fn = (XmlElement)param.SelectSingleNode(".//Proof2_ColorSetting");
                            if (fn != null)
                            {
                                // For types 164 and 165, a non-empty FZ_ColorCorrection without
                                // .cmf gets it appended, e.g. Press becomes Press.cmf.
                                // FZ_SpotTable is set to Default in every case.
                                var fname = fn.GetAttribute("FZ_ColorCorrection").ToString();
                                if (!string.IsNullOrEmpty(fname) && !fname.EndsWith(".cmf"))
                                {
                                    fn.SetAttribute("FZ_ColorCorrection", fname + ".cmf");
                                }
                                fn.SetAttribute("FZ_SpotTable", "Default");
                            }
                        }

                        nd.Parameter = param;
                    }
                    catch
                    { }
                }

                base.Fixup(ctx);
            }
            /// <summary>
            /// Splits on backslash and replaces index 7 when there are at least eight segments. A
            /// leading \\ yields two empty segments first, so for \\srv\a\b\c\d\e\f.x index 7 is e.
            /// Shorter paths come back unchanged.
            /// </summary>
            string ReplateNodeID(string localnodeid, string oldname)
            {
                string[] olds = oldname.Split(new char[] { '\\' });
                if (olds.Length >= 8)
                    olds[7] = localnodeid;
                var newname = string.Join("\\", olds);
                return newname;
            }
            /// <summary>
            /// Keeps oldname from the backslash after its machine name onward and puts
            /// localmachionname in front. For example, \\old\share\x.icc with \\srv gives
            /// \\srv\share\x.icc.
            /// </summary>
            string ReplateMachionName(string localmachionname, string oldname)
            {
                var oldmachionHead = oldname.Substring(oldname.Substring(2).IndexOf("\\") + 2);
                var newname = localmachionname + oldmachionHead;
                return newname;
            }
        }
    }
}
