using System;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 资源将被删除
    /// </summary>
    public class ResourcePreDeleteArgs : EventArgs
    {
        public Resource Resource { get; set; }
    }
}
