using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Beldevo.Brabetra.Backup.Restore46
{
    /// <summary>
    /// IConvert46&lt;T&gt; 链上的一环(4.6 版 Skeleton.xml 的元素 → 备份行): 默认交给 Next, 链尾没有结果
    /// </summary>
    public class Convert46<T> : IConvert46<T>
    {
        public IConvert46<T> Next { get; set; }

        public virtual IEnumerable<T> Convert(IEnumerable<XElement> list)
        {
            return Next == null ? Enumerable.Empty<T>() : Next.Convert(list);
        }
    }
}
