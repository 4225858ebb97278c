using System.IO;
using System.Xml;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// Settings kept in an XML file by section and key: &lt;EDI&gt;&lt;CO&gt;&lt;ConModal&gt;true&lt;/ConModal&gt;&lt;/CO&gt;&lt;/EDI&gt;
    /// </summary>
    public class XMLClass
    {
        private readonly string _file;
        private readonly XmlDocument _doc = new XmlDocument { XmlResolver = null };

        public XMLClass(string aFile)
        {
            _file = aFile;
            if (File.Exists(aFile))
            {
                try
                {
                    _doc.Load(aFile);
                }
                catch (XmlException)
                {
                    _doc.RemoveAll();
                }
            }
            if (_doc.DocumentElement == null)
            {
                _doc.AppendChild(_doc.CreateElement("EDI"));
            }
        }

        public string GetNodeValue(string aSection, string aKey, string aDefault = "")
        {
            XmlNode node = _doc.DocumentElement.SelectSingleNode(aSection + "/" + aKey);
            return node == null ? aDefault : node.InnerText;
        }

        public bool GetNodeValueBool(string aSection, string aKey, bool aDefault = false)
        {
            string value = GetNodeValue(aSection, aKey, null);
            return value == null || value.Trim().Length == 0 ? aDefault : DataConvert.GetBool(value);
        }

        public int GetNodeValueInt(string aSection, string aKey, int aDefault = 0)
        {
            string value = GetNodeValue(aSection, aKey, null);
            int result;
            return value != null && int.TryParse(value.Trim(), out result) ? result : aDefault;
        }

        public void SetNodeValue(string aSection, string aKey, string aValue)
        {
            XmlNode section = _doc.DocumentElement.SelectSingleNode(aSection);
            if (section == null)
            {
                section = _doc.DocumentElement.AppendChild(_doc.CreateElement(aSection));
            }
            XmlNode node = section.SelectSingleNode(aKey);
            if (node == null)
            {
                node = section.AppendChild(_doc.CreateElement(aKey));
            }
            node.InnerText = aValue;
        }

        public void SaveXml()
        {
            _doc.Save(_file);
        }
    }
}
