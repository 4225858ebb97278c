using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Beldevo.Brabetra.DataContractExtension
{
    /// <summary>
    /// DataContract 对象与 XML 元素
    /// </summary>
    public static class DataContractXml
    {
        /// <summary>
        /// 把 obj 以其自身类型的 DataContractSerializer 写入 doc, 返回写成的元素
        /// </summary>
        public static XElement WriteToXML<T>(this XDocument doc, T obj)
        {
            using (var writer = doc.CreateWriter())
            {
                new DataContractSerializer(obj.GetType()).WriteObject(writer, obj);
            }
            return doc.Root;
        }

        /// <summary>
        /// 以 DataContractSerializer 读出 element 所写的对象
        /// </summary>
        public static T ReadFromXML<T>(this XElement element)
        {
            using (var reader = element.CreateReader())
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
