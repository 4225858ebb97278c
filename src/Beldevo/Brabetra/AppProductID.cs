namespace Beldevo.Brabetra
{
    /// <summary>
    /// 以所用产品命名的工艺类型号(同 JTPType 的常量)
    /// </summary>
    public enum AppProductID
    {
        /// <summary>Pitstop 预飞(JTPType.BeldevoPreflight)</summary>
        Pitstop = 15,
        /// <summary>OKI C910 打印(JTPType.OKIC910)</summary>
        SMO = 175
    }
}
