/*
 * Plugin that, on Initiate, registers a ComputeAcquireHost2 bound to the host as the host's
 * IAcquire service, and on Shutdown removes that service and the AssignResourceArgs entries from
 * the host's Signal.
 */
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    public class AcquireInstall2 : IPlugin2, IPluginInit2
    {
        public void Initiate(IProcessHost2 host)
        {
            host.Services.Register<IAcquire>(new ComputeAcquireHost2()
            {
                Host = host
            });

        }

        public void Shutdown(IProcessHost2 host)
        {
            host.Services.Remove<IAcquire>();
            host.Signal.Remove<AssignResourceArgs>();
        }

        public void Install(IProcessHost2 host)
        {
            host.Plugin(this);

        }
    }
}
