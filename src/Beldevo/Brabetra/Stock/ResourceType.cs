namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型(Resources.Type, 与 ResType 的编号相同)
    /// </summary>
    public enum ResourceType
    {
        Pdl = 1,
        Page = 2
    }
}
