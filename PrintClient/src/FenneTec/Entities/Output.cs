/*
 * Output carries a single Name, written as an XML attribute rather than an element.
 */
using System.Xml.Serialization;

namespace FenneTec.Entities
{
    public class Output
    {
        [XmlAttribute]
        public string Name;
    }
}
