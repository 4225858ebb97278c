/*
 * Registers one shared host provider instance and a factory that creates a new SharedComHost on
 * each call.
 */
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.Services
{
    [ElecrocExtension]
    class ServiceReg
    {
        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            hub.Register<IResProvider<IResCOMHost>>(new HostProvider());
            hub.Register<ISharedComHost>(owner => new SharedComHost());
        }
    }
}
