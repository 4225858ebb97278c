namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 曲线集的种类: 决定 JdfWrapper.SaveCurveNode 把分色曲线存为哪种子节点.
    /// 代码未示其数值, 依次取 0 起
    /// </summary>
    public enum CurveType
    {
        /// <summary>传递(校正)曲线集, 分色曲线为 TransferCurve</summary>
        TransferCurveSet = 0,
        /// <summary>调整曲线集, 分色曲线为 TuneCurve</summary>
        TuneCurveSet = 1,
        /// <summary>目标(网点扩大)曲线集, 分色曲线为 IntendedCurve</summary>
        IntendedCurveSet = 2,
        /// <summary>曲线集本身即一条曲线, 没有分色的子曲线, 参数都是其属性</summary>
        Parent = 3
    }
}
