/*
 * XML root whose BillList field serializes as a BillList element of Bill items.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace FenneTec.Entities
{
    /// <summary>
    /// 需要进行eco打印文件的根
    /// </summary>
    [XmlRoot]
    public class BillDoc
    {
        public List<Bill> BillList;
    }
}
