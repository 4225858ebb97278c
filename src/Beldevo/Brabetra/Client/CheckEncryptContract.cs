/*
 * Defines an empty request and a reply holding one integer ID for an encryption check.
 */
using System.Runtime.Serialization;


namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class CheckEncryptRequest : ClientRequest
    { }

    [DataContract]
    public class RetCheckEncrypt: ServerReturn
    {
        [DataMember]
        public int ID;
    }
}
