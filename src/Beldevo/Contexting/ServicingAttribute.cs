/*
 * Activation step that makes a class persistent. It hooks a persist service into the object's
 * service pool. If the construction call carries a LoadIndicator, it also hooks a loading service
 * built from that indicator's stream and formatter. Without one, the new object is saved once
 * right away.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

using Beldevo.Contexting.Persist;
using Beldevo.PlatformServices;

namespace Beldevo.Contexting
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited=false)]
    public class PersistAttribute: Attribute, IContextActivator
    {
        private LoadIndicator
        FindLoad(IConstructionCallMessage call)
        {
            // CallSiteActivationAttributes can be null when the caller passed none; the first
            // LoadIndicator in the list wins.
            object[] list = call.CallSiteActivationAttributes;
            if (list == null)
                return null;
            foreach (object attr in list) {
                if (attr is LoadIndicator)
                    return (LoadIndicator)attr;
            }
            return null;
        }
        void IContextActivator.Activate(IConstructionCallMessage call, ServicePool pool)
        {
            PersistService ps = new PersistService(pool);
            ps.Owner = PlatformHelper.Persist;
            pool.HookMessage(ps);
            LoadIndicator li = FindLoad(call);
            if (li != null) {
                LoadingService ss = new LoadingService(ps, li.Stream, li.Formatter);
                ps.Loading        = ss;
                pool.HookMessage(ss);
                // Loading from the stream takes the place of the initial save, so a restored
                // object is not written out again at construction.
                return;
            }

            ps.InitialSave(call.MethodBase);
        }

        void IContextActivator.InstallService(ServicePool pool)
        {

        }
    }
}
