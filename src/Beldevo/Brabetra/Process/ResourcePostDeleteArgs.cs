using System;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 资源已被删除(待提交)
    /// </summary>
    public class ResourcePostDeleteArgs : EventArgs
    {
        public Resource Resource { get; set; }
    }
}
