using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// IRestoreFix 链上的一环: 默认交给 Next(链尾为 null)
    /// </summary>
    public class RestoreFix : IRestoreFix
    {
        public IRestoreFix Next { get; set; }

        public virtual void Init(IKeyedFactory<Type, object> ctx)
        {
            if (Next != null)
            {
                Next.Init(ctx);
            }
        }

        public virtual void Fixup(IKeyedFactory<Type, object> ctx)
        {
            if (Next != null)
            {
                Next.Fixup(ctx);
            }
        }
    }
}
