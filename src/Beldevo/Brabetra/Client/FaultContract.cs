/*
 * Provides one shared empty reply and two faults: one naming an unhandled request type, the other
 * carrying a message.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public sealed class ServerNoReturn : ServerReturn 
    {
        /// <summary>
        /// The private constructor makes Value the only instance built in code. Deserialization
        /// skips constructors, so a received object is a different reference from Value.
        /// </summary>
        private ServerNoReturn() 
        { 
        }

        public readonly static ServerNoReturn Value = new ServerNoReturn();
    }

    #region Server Fault
    [DataContract]
    public class NoHandlerFoundFault : ServerFault
    {
        [DataMember]
        public String RequestType;
    }

    [DataContract]
    public class UnspecifiedFault : ServerFault
    {
        [DataMember]
        public String Message;
    }
    #endregion
}
