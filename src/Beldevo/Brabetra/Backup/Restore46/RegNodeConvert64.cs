/*
 * Adds this handler to the restore chain and, in Init, sets up node conversion. Convert46Node is
 * registered as the base converter. Convert46NodeChain (20) and FilterNode (128) wrap it, each
 * given the context and the next converter. An identity AdjustNode is registered as the starting
 * delegate that other handlers, such as Convert46NodeHF, wrap.
 */
using System;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.DataContractExtension;

namespace Beldevo.Brabetra.Backup.Restore46
{
    [ElecrocExtension]
    public class RegNodeConvert64 : Restore46Handler
    {
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IRestore46Handler>(0,
                (o, call) => new RegNodeConvert64
                {
                    Next = (IRestore46Handler)call(o)
                });
        }

        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            ctx.Wrap<IConvert46<NodeBK>>(128,
                (o, call) => new FilterNode
                {
                    Next = (IConvert46<NodeBK>)call(o),
                    Context = o
                });
            ctx.Wrap<IConvert46<NodeBK>>(20,
               (o, call) => new Convert46NodeChain
               {
                   Next = (IConvert46<NodeBK>)call(o),
                   Context = o
               });
            // Convert46Node is the innermost converter; the wrappers reach it through Next.
            ctx.Register<IConvert46<NodeBK>>(
                o => new Convert46Node
                {
                    Context = o
                });
            // The identity adjuster returns each node unchanged, giving wrappers a base to call.
            ctx.Register<AdjustNode>((node, e) => node); 
            base.Init(ctx);
        }
    }
}
