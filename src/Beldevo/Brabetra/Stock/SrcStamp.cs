using System;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的一个来源及所用的版本(Depends 的一行); 默认值的 Source 为 0, 即没有来源
    /// </summary>
    public struct SrcStamp
    {
        public int Source { get; set; }

        public DateTime? Stamp { get; set; }
    }
}
