using System.Collections.Generic;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// IFixupResource 链上的一环(恢复资源行之前修正): 默认交给 Next
    /// </summary>
    public class FixupResource : IFixupResource
    {
        public IFixupResource Next { get; set; }

        public virtual void Fixup(IList<Resource> res)
        {
            if (Next != null)
            {
                Next.Fixup(res);
            }
        }
    }
}
