/*
 * Defines a logon request with name and password and its empty fault. It also defines two
 * memberless requests, a dongle check and a server probe, which are told apart by type alone.
 */
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    #region Logon
    [DataContract]
    public class LogonReq : ClientRequest
    {
        [DataMember]
        public string Name;
        [DataMember]
        public string Password;
    }

    [DataContract]
    public class LogonFault : ServerFault
    {
    }
    #endregion

    #region DongleCheck
    [DataContract]
    public class ComposeDongleCheck : ClientRequest
    {
    }
    #endregion

    #region ProbeServer
    [DataContract]
    public class ProbeServer : ClientRequest
    {
    }
    #endregion
}
