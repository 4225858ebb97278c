/*
 * Customises node resolvers so hot-folder nodes get their own running check and text parameter
 * exchange. ExtMain wraps the keyed resolver factory so the resolver built for the wrapped entry
 * passes through Config, which registers the handlers on that resolver's services. GetParam and
 * SetParam convert NodeHFDetail to and from an INI-style [HotFolder] section, and SetParam raises
 * NodeHFChanged after storing the new settings.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using Beldevo.Brabetra.Util;
using System.IO;
using Beldevo.Brabetra.Backup.Template;

namespace Beldevo.Brabetra.Client.NodeHandlers
{
    [ElecrocExtension]
    class HotFolderHandler
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(0, (o, next) =>
            {
                var r = (IKeyedPackager<int, INodeResolver>)next(o);
                r.Wrap(-1, 0, (o2, next2) =>
                {
                    // The previous handler builds the resolver first, so Config only adds to a
                    // resolver that is already built.
                    var r2 = next2(o2);
                    return Config(r2);
                });
                return r;
            });

        }

        static INodeResolver Config(INodeResolver r)
        {
            var services = r.Services;

            services.Wrap<NodeCall.IsRunning>(0, (o, next) =>
                {
                    // Replaces the running check outright (next is never called): a node counts as
                    // running whenever its INodeProcess is not on hold.
                    NodeCall.IsRunning invoke = node =>
                        {
                            return !node.Service<INodeProcess>().Hold;
                        };
                    return invoke;
                });
            services.Register((NodeCall.GetNodeParam)GetParam);
            services.Register((NodeCall.SetNodeParam)SetParam);

            return r;
        }

        static string GetParam(INode node)
        {
            // The cast throws InvalidCastException if the node is not a NodeBase<NodeHFDetail>.
            NodeBase<NodeHFDetail> n = (NodeBase<NodeHFDetail>)node;
            NodeHFDetail param = n.CopyInfo();

            using (StringWriter stream = new StringWriter())
            {
                stream.WriteLine("[HotFolder]");
                stream.WriteLine("FZ_Path=" + string.Join("|", param.Paths));
                // Filters are written without leading dots: {".pdf", ".ps"} gives
                // FZ_Filter=pdf|ps, and SetParam adds the dot back.
                stream.WriteLine("FZ_Filter=" + string.Join("|", param.Filters.Select(s => s.TrimStart('.')).ToArray()));
                stream.WriteLine("FZ_SubDir=" + (param.IncludeSubDir ? "yes" : "no"));
                stream.WriteLine("FZ_HFPriority=" + param.Priority);
                stream.WriteLine("FZ_PostProcess=" + param.PostProcess);
                return stream.ToString();
            }
        }

        static void SetParam(INode node, string param)
        {
            NodeHFDetail detail = new NodeHFDetail();
            using (StringReader ss = new StringReader(param))
            {
                INIFileAccessor helper = new INIFileAccessor(ss);
                helper.SetCurSection("HotFolder");

                detail.Paths = helper.GetValue("FZ_Path").Split('|');
                // Reading pdf|.ps yields {".pdf", ".ps"}, so filters written with or without the
                // dot both end up in dotted form.
                detail.Filters = helper.GetValue("FZ_Filter").Split('|').Select(s =>
                {
                    if (s.StartsWith(".")) return s;
                    return '.' + s;
                }).ToArray();
                // The comparison ignores case, so YES or Yes enables subfolders and any other
                // value disables them.
                detail.IncludeSubDir = string.Compare(helper.GetValue("FZ_SubDir"), "yes", true) == 0;
                // Convert.ToInt32 throws FormatException on non-numeric text, which aborts before
                // the node is changed.
                detail.Priority = Convert.ToInt32(helper.GetValue("FZ_HFPriority"));
                detail.PostProcess = helper.GetValue("FZ_PostProcess");
            }

            NodeBase<NodeHFDetail> m = (NodeBase<NodeHFDetail>)node;
            m.SetInfo(detail);

            // The change event fires only after SetInfo, so listeners see the new detail.
            ExtPoint.Services.Fire(new NodeHFChanged { Node = m });
        }
    }
}
