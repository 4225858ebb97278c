using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup.Restore46
{
    /// <summary>
    /// IRestore46Handler 链上的一环(在转换 4.6 版作业的 hub 中登记 IConvert46&lt;T&gt; 等): 默认交给 Next
    /// </summary>
    public class Restore46Handler : IRestore46Handler
    {
        public IRestore46Handler Next { get; set; }

        public virtual void Init(IKeyedFactory<Type, object> ctx)
        {
            if (Next != null)
            {
                Next.Init(ctx);
            }
        }
    }
}
