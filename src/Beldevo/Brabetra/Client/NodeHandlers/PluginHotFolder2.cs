/*
 * Extends node resolution so that hot-folder-2 nodes (type -4) get running-state, parameter-read
 * and parameter-write services. ExtMain wraps the hub's node-resolver packager, and each resolver
 * built for type -4 is passed through Config, which installs those services. GetParam renders the
 * node's detail as INI-style text, and SetParam parses text of the same shape into a new detail.
 * SetParam then stores that detail on the node and fires NodeHF2Changed.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Util;
using static Beldevo.Collections.ServiceWrapExtension;
using static Beldevo.Collections.KeyedFactoryExtension;
using static Beldevo.Collections.ServiceHubExtension;
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using System.IO;

namespace Beldevo.Brabetra.Client.NodeHandlers
{
    [ElecrocExtension]
    class HotFolder2Handler
    {
        //热文件夹2节点的类型号
        private const int HotFolder2NodeType = -4;

        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            // The wrapper lets next build the packager first and then adds the type -4 wrapper to
            // it, so the packager next produces is returned extended rather than replaced.
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(0, (o, next) =>
            {
                IKeyedPackager<int, INodeResolver> packager = (IKeyedPackager<int, INodeResolver>)next(o);
                // Each type -4 resolver is made by the inner factory first and then handed to
                // Config, which adds services and returns that same resolver.
                packager.Wrap(HotFolder2NodeType, 0, (o2, next2) => Config(next2(o2)));
                return packager;
            });
        }

        //配置服务
        static INodeResolver Config(INodeResolver r)
        {
            IKeyedPackager<System.Type, object> ser = r.Services;
            ser.Wrap<NodeCall.IsRunning>(0, (o, next) =>
            {
                // The wrapper never calls next, so it replaces any earlier IsRunning. A node
                // counts as running exactly when its INodeProcess is not on hold.
                NodeCall.IsRunning running = node => !node.Service<INodeProcess>().Hold;
                return running;
            });

            //获得例程的参数信息
            ser.Register<NodeCall.GetNodeParam>((node) =>
            {
                return GetParam(node);
            });

            //修改例程的参数
            ser.Register<NodeCall.SetNodeParam>((node, param) =>
            {
                SetParam(node, param);
            });

            return r;
        }



        //根据NodeObj对象取得域信息
        static string GetParam(INode node)
        {
            // The cast throws InvalidCastException for a node that is not a
            // NodeBase<NodeHF2Detail>.
            NodeBase<NodeHF2Detail> nodeBase = (NodeBase<NodeHF2Detail>)node;
            NodeHF2Detail detail = nodeBase.CopyInfo();
            using (StringWriter writer = new StringWriter())
            {
                writer.WriteLine("[HotFolder2]" );
                writer.WriteLine("FZ_Path="+string.Join("|",detail.Paths));
                writer.WriteLine("FZ_Filter=" + string.Join("|", detail.Filters));
                writer.WriteLine("FZ_SubDir="+(detail.IncludeSubDir?"true":"false"));
                // FZ_UseExternRule is always written as true. FZ_AutoMove below is always the
                // inverse of FZ_AutoDelete, so exactly one of the two is true.
                writer.WriteLine("FZ_UseExternRule=true");
                writer.WriteLine("FZ_ExternNames=" + detail.NameRule);
                writer.WriteLine("FZ_AutoDelete="+ (detail.bDeleteFile ? "true" : "false"));
                writer.WriteLine("FZ_AutoMove=" + (detail.bDeleteFile ? "false" : "true"));
                writer.WriteLine("FZ_AutoMovePath="+ detail.MoveFilePath);
                writer.WriteLine("FZ_OverTimeSub="+(detail.bSubmitWhenTimeOut ? "true" : "false"));
                writer.WriteLine("FZ_TimeValue=" + detail.TimeOut.ToString());
                writer.WriteLine("FZ_PlateSub="+(detail.bSubmitColorPlateEq ? "true" : "false"));
                writer.WriteLine("FZ_PlateValue=" + detail.ColorPlateNum.ToString());
                return writer.ToString();
            }
        }

        static void SetParam(INode node,string param )
        {
            NodeHF2Detail newDetail=new NodeHF2Detail();
            using (StringReader reader = new StringReader(param))
            {
                var accessor = new INIFileAccessor(reader);
                // Lists are split on '|' to mirror the join in GetParam. For example, "in1|in2"
                // becomes two paths.
                newDetail.Paths = accessor.GetValue("FZ_Path").Split('|');
                newDetail.Filters = accessor.GetValue("FZ_Filter").Split('|');
                // A flag is true only for a case-insensitive "true", so "TRUE" counts. A missing
                // value or any other value gives false.
                newDetail.IncludeSubDir = 0== string.Compare(accessor.GetValue("FZ_SubDir"), "true",true);
                newDetail.NameRule = accessor.GetValue("FZ_ExternNames");
                newDetail.bDeleteFile = 0 == string.Compare(accessor.GetValue("FZ_AutoDelete"), "true", true);
                // The move path is read only when files are not deleted, so in delete mode
                // MoveFilePath is left unset on the new detail.
                if(!newDetail.bDeleteFile)
                    newDetail.MoveFilePath = accessor.GetValue("FZ_AutoMovePath");
                newDetail.bSubmitWhenTimeOut= 0 == string.Compare(accessor.GetValue("FZ_OverTimeSub"), "true", true);
                // Convert.ToInt32 throws FormatException for non-numeric text, which ends SetParam
                // before SetInfo and leaves the node unchanged.
                newDetail.TimeOut= System.Convert.ToInt32(accessor.GetValue("FZ_TimeValue"));
                newDetail.bSubmitColorPlateEq= 0 == string.Compare(accessor.GetValue("FZ_PlateSub"), "true", true);
                newDetail.ColorPlateNum=System.Convert.ToInt32(accessor.GetValue("FZ_PlateValue"));
            }
            var nodeBase = (NodeBase<NodeHF2Detail>)node;
            nodeBase.SetInfo(newDetail);
            // The event fires only after SetInfo has stored the new detail.
            ExtPoint.Services.Fire<NodeHF2Changed>(new NodeHF2Changed {  Node=nodeBase});
        }
    }
}
