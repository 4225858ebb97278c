/*
 * Anti is the XML root holding fourteen public section fields, each serialized as a child element
 * named after its field. Icc adds nothing to BasePdfMessage.
 */
using System.Xml.Serialization;

namespace FenneTec.Entities
{
    [XmlRoot]
    public class Anti
    {
        public Ftp Ftp;
        public BgOriginal BgOriginal;
        public BgCopy BgCopy;
        public Comp Comp;
        public CompSign CompSign;
        public Ccpit Ccpit;
        public CcpitSign CcpitSign;
        public Icc Icc;
        public Cancel Cancel;
        public Coc Coc;
        public BgAttach BgAttach;
        public QrCode QrCode;
        public QrCodeSecond QrCodeSecond;
        public Issu Issu;
    }

    public class Icc : BasePdfMessage
    {
    }
}
