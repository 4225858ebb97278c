/*
 * Defines the data contracts for preview session messages, with requests deriving from
 * ClientRequest and the single reply, RetDotProp, deriving from ServerReturn. NewSession
 * identifies an image by path and name. Every other request here addresses its target only through
 * an integer SessionID. Each DataMember serializes under its field name, so renaming a field
 * changes what goes over the wire.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client.PreviewSession
{
    [DataContract]
    public class NewSession : ClientRequest
    {
        [DataMember]
        public string TiffPath;
        [DataMember]
        public string TiffName;
    }
    [DataContract]
    public class IsSessionChanged : ClientRequest
    {
        [DataMember]
        public int SessionID;
    }
    [DataContract]
    public class SelectColors : ClientRequest
    {
        [DataMember]
        public int SessionID;
        [DataMember]
        public string[] Colors;
    }

    [DataContract]
    public class SetSpotCMYK : ClientRequest
    {
        [DataMember]
        public int SessionID;
        [DataMember]
        public Dictionary<string, float[]> Colors;
    }

    [DataContract]
    public class GetDotProp : ClientRequest
    {
        [DataMember]
        public int SessionID;
    }

    [DataContract]
    public class RetDotProp : ServerReturn
    {
        [DataMember]
        public int PixelX;
        [DataMember]
        public int PixelY;
        [DataMember]
        public Dictionary<string, float[]> Colors;
    }

    [DataContract]
    public class GetThumbProp : ClientRequest
    {
        [DataMember]
        public int SessionID;

        [DataMember]
        public int ResXY;

        [DataMember]
        public int StripHeight;
    }
}
