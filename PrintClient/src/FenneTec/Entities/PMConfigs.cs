using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenneTec.Entities
{
    /// <summary>
    /// A merge rule: the output file and, per output page, the source pages laid on it in order
    /// </summary>
    [XmlRoot]
    public class PMConfigs
    {
        public Output Output;

        public List<OutputPage> PageList = new List<OutputPage>();
    }

    public class OutputPage : ICloneable
    {
        [XmlAttribute]
        public int index;

        [XmlArrayItem("File")]
        public List<PMFile> FileList = new List<PMFile>();

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A source page: the file and its page number
    /// </summary>
    public class PMFile
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public int PageIndex;
    }
}
