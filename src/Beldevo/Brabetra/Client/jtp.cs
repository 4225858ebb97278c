/*
 * Data contracts for creating JTP nodes, reading and writing JTP properties and parameter lists,
 * managing named parameter templates, querying a white point and dongle details, and sending
 * control codes to a JTP. Requests derive from ClientRequest and replies from ServerReturn. Props
 * travel as a single string and parameters as string arrays. Several requests default their IDs to
 * -1 through field initializers, and those initializers run only when the sender constructs the
 * object, since DataContractSerializer does not call constructors.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class CreateJTPNode : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int JTPID;
    }

    [DataContract]
    public class RetCreateJTPNode : ServerReturn
    {
        [DataMember]
        public int NodeID;
    }
    
    [DataContract]
    public class LoadJTPProps : ClientRequest
    {
        [DataMember]
        public int JTPID;
        [DataMember]
        public bool isUpdate;
    }

    [DataContract]
    public class RetJTPProps : ServerReturn
    {
        [DataMember]
        public string Props;
    }

    [DataContract]
    public class SetJTPProps : ClientRequest
    {
        [DataMember]
        public int JTPID;
        [DataMember]
        public string Props;
    }

    [DataContract]
    public class GetJTPParam : ClientRequest
    {
        /// <summary>
        /// A sender that sets only NodeID, for example 7, still sends JTPID as -1 rather than 0.
        /// </summary>
        [DataMember]
        public int JTPID = -1;
        [DataMember]
        public int NodeID = -1;
    }

    [DataContract]
    public class RetJTPParam : ServerReturn
    {
        [DataMember]
        public string[] Content;
    }

    [DataContract]
    public class SetJTPParam : ClientRequest
    {
        [DataMember]
        public int JTPID = -1;
        [DataMember]
        public int NodeID = -1;
        [DataMember]
        public string[] Content;
    }


    [DataContract]
    public class GetJTPParamTpl : ClientRequest
    {
        [DataMember]
        public int JTPID = -1;
        [DataMember]
        public string TplName;
    }

    [DataContract]
    public class SaveJTPParamTpl : ClientRequest
    {
        [DataMember]
        public int JTPID = -1;
        [DataMember]
        public string TplName;
        /// <summary>
        /// The template body uses the same string array shape as SetJTPParam.Content.
        /// </summary>
        [DataMember]
        public string[] Content;
    }
    [DataContract]
    public class GetParamTplList : ClientRequest
    {
        [DataMember]
        public int JTPID = -1;
    }
    [DataContract]
    public class RetParamTplList : ServerReturn
    {
        [DataMember]
        public string[] TplNameList;
    }

    [DataContract]
    public class DeleteJTPParamTpl : ClientRequest
    {
        [DataMember]
        public int JTPID = -1;
        [DataMember]
        public string TplName;
    }

    [DataContract]
    public class WhitePointMsg : ClientRequest
    {
        [DataMember]
        public int JTPID;
        [DataMember]
        public string DeviceName;
        [DataMember]
        public string ColorSolutionPath;
    }

    [DataContract]
    public class RetWhitePoint : ServerReturn
    {
        /// <summary>
        /// Returned as a bare float array, and its length is not fixed by this contract.
        /// </summary>
        [DataMember]
        public float[] Value;
    }

    /// <summary>
    /// Carries no fields of its own, so the request is just the message type plus whatever
    /// ClientRequest holds.
    /// </summary>
    [DataContract]
    public class DongleLimitMsg : ClientRequest
    {
    }

    [DataContract]
    public class RetDongleLimit : ServerReturn
    {
        /// <summary>
        /// The date comes back as a string, so any parsing and its format are left to the caller.
        /// </summary>
        [DataMember]
        public string strDate;
    }

    [DataContract]
    public class DongleVerifyMsg : ClientRequest
    {
    }

    [DataContract]
    public class RetDongleVerify : ServerReturn
    {

        [DataMember]
        public string strDate;
    }

    [DataContract]
    public class DongleIDMsg : ClientRequest
    {
    }
    [DataContract]
    public class RetDongleID : ServerReturn
    {
        [DataMember]
        public int dongleID;
    }

    [DataContract]
    public class ControlJTP : ClientRequest
    {
        [DataMember]
        public ControlJTPCode Code;
        [DataMember]
        public int JTPID;
    }
}
