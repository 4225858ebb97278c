/*
 * Registers an extension that decorates the keyed INodeResolver factory, so resolvers for type ids
 * 1 to 255 get three default node calls. ExtMain wraps the factory. When one of those ids is
 * looked up, the creator that is found is itself wrapped, so its resolver passes through Config
 * before being returned. Config registers a running check and the get and set of a node's JDF
 * parameter.
 */
using System;
using Beldevo.Brabetra.Client.Handler;
using System.ServiceModel;
using Beldevo.Brabetra.Process;
using System.Xml;
using Beldevo.Brabetra.Jdf;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.NodeHandlers
{
    [ElecrocExtension]
    class NodeClientHandlerDef
    {
        //Node Request 服务端处理器
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(0, (o, next) => new KeyedDelegate<int, INodeResolver>
            {
                Next = (IKeyedPackager<int, INodeResolver>)next(o),
                FindCall = (o2, typeID) =>
                {
                    // Only ids from 1 to 255 are decorated; all others use the inner lookup
                    // unchanged.
                    if (typeID > 0 && typeID < 256)
                    {
                        var call = o2.Find(typeID);
                        // A missing creator is returned as null, so the id still looks unknown to
                        // the caller.
                        if (call == null) return call;
                        return hub3 => Config(call(hub3));
                    }
                    return o2.Find(typeID);
                }
            });

        }

        #region default call
        static INodeResolver Config(INodeResolver r)
        {
            r.Services.Register(new NodeCall.IsRunning(node =>
             {
                 INodeOper op = node.Service<INodeOper>();
                 // A node counts as running while its INodeOper reports at least one unfinished
                 // item.
                 return op.CountNotFinish() > 0;
             }));

            r.Services.Register(new NodeCall.GetNodeParam(node =>
                                    {
                                        //参数
                                        var hub = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
                                        // Both parameter calls cast the node to IJTPNode, which
                                        // throws for other node types, and pick the JdfWrapper by
                                        // its JtpType. Reading needs XMLLoc set to the JTP's
                                        // XmlPathName first.
                                        IJTPNode jNode = (IJTPNode)node;
                                        JdfWrapper wrap = hub.Make((int)jNode.JtpType);
                                        wrap.XMLLoc = jNode.JTP.XmlPathName;
                                        return wrap.ReadJdf(jNode.Parameter);
                                    }));

            r.Services.Register(new NodeCall.SetNodeParam((node, param) =>
                                                          {
                                                              //参数
                                                              var hub = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
                                                              IJTPNode jNode = (IJTPNode)node;
                                                              JdfWrapper wrap = hub.Make((int)jNode.JtpType);
                                                              // Writing starts from a fresh minimal element, so
                                                              // the stored Parameter is replaced rather than
                                                              // merged.
                                                              XmlElement el = wrap.CreateMinimal();
                                                              wrap.WriteJdf(param, el);
                                                              jNode.Parameter = el;
                                                          }));

            return r;
        }
        #endregion
    }
}
