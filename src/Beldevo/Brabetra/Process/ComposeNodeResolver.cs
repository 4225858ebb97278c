using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 拼版(401)与清版(301)节点: 不是 JTP 的节点, 有连接与输出; 其处理(IComposeNodeProcess、
    /// IClipNodeProcess)由拼版、清版的引擎提供, 这里没有
    /// </summary>
    [ElecrocExtension]
    public class ComposeNodeResolver
    {
        private static INodeResolver Create()
        {
            var ret = new NodeResolver { Creator = node => new NodeBase<NodeDetailNull>(node) };
            ret.Services.NodeSvcMap<INodeChain, NodeChainDef>();
            ret.Services.NodeSvcMap<INodeResList, NodeResListDef>();
            return ret;
        }

        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(-128, (o, next) => new KeyedDelegate<int, INodeResolver>
            {
                Next = (IKeyedPackager<int, INodeResolver>)next(o),
                FindCall = (hub2, typeID) =>
                {
                    if (typeID == NodeProperty.NodeType.Compose || typeID == NodeProperty.NodeType.Clip)
                    {
                        return hub3 => Create();
                    }
                    return hub2.Find(typeID);
                },
            });
        }
    }
}
