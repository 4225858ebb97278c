/*
 * Sets up the abstract roots of the protocol (requests, returns and faults) and finds their
 * concrete subtypes at run time. Each root names its static LoadTypes in KnownType, so
 * DataContractSerializer calls that method to learn which derived types may stand in for the root.
 * LoadTypes passes the root to LoadContract, which scans this assembly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    #region Client Request
    [DataContract, KnownType("LoadTypes")]
    public abstract class ClientRequest
    {
        public static IEnumerable<System.Type> LoadTypes()
        {
            return LoadContract.LoadTypes(typeof(ClientRequest));
        }
    }
    #endregion

    #region Server Return
    [DataContract, KnownType("LoadTypes")]
    public abstract class ServerReturn
    {
        public static IEnumerable<System.Type> LoadTypes()
        {
            return LoadContract.LoadTypes(typeof(ServerReturn));
        }
    }
    #endregion

    #region Server Fault
    [DataContract, KnownType("LoadTypes")]
    public abstract class ServerFault
    {
        public static IEnumerable<System.Type> LoadTypes()
        {
            return LoadContract.LoadTypes(typeof(ServerFault));
        }
    }
    #endregion

    #region Contract Loader
    internal static class LoadContract
    {
        public static IEnumerable<System.Type> LoadTypes(System.Type ancester)
        {
            // IsSubclassOf also matches indirect subclasses. The attribute check passes false for
            // inherit, so a subclass without its own [DataContract] is skipped and cannot be sent
            // through its base type.
            return Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsSubclassOf(ancester) && t.IsDefined(typeof(DataContractAttribute), false));
        }
    }

    public static class ContractExtension
    {
        /// <summary>
        /// This method never returns normally. Its ServerReturn return type lets a handler write
        /// "return fault.Throw();". The fault is wrapped as FaultException&lt;ServerFault&gt;,
        /// typed by the base class and not by T.
        /// </summary>
        public static ServerReturn Throw<T>(this T obj) where T : ServerFault
        {
            throw new System.ServiceModel.FaultException<ServerFault>(obj);
        }

        public static ServerReturn Throw<T>(this T obj, System.ServiceModel.FaultReason reason) where T : ServerFault
        {
            throw new System.ServiceModel.FaultException<ServerFault>(obj, reason);
        }
    }
    #endregion
}
