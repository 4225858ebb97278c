/*
 * Casts a host object to the context interfaces to reach its service pool or in-context service,
 * and detects a loading activation by scanning the call-site attributes.
 */
#region Using directives

using Beldevo.Ghost;
using System.Runtime.Remoting.Activation;

#endregion

namespace Beldevo.Contexting
{
    // 该类是为目SvcProvider服务的一个助手,简化访问方式.
    public sealed class HostHelper
    {

        /// <summary>
        /// Throws InvalidCastException when host does not implement IContextHost.
        /// </summary>
        public static ServicePool Pool(object host) {
            return ((IContextHost)host).Services;
        }

        public static void Entrance(object host) {
        }

        public static InContextService InContext(object host) {
            return ((IContextProvider)host).InContext;
        }

        /// <summary>
        /// Returns true if any call-site activation attribute is a LoadIndicator; a null attribute
        /// array counts as not loading.
        /// </summary>
        public static bool IsLoading(IConstructionCallMessage msg) {
            object[] call = msg.CallSiteActivationAttributes;
            if (call == null)
                return false;

            foreach (object o in call) {
                if (o is Persist.LoadIndicator)
                    return true;
            }
            return false;
        }
    }
}
