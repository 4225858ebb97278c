using System;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源及其某一版本
    /// </summary>
    public class ResWithStamp
    {
        public int ResID { get; set; }

        public DateTime Stamp { get; set; }
    }
}
