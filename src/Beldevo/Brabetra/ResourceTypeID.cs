namespace Beldevo.Brabetra
{
    /// <summary>
    /// 资源类型(Resources.Type)
    /// </summary>
    public enum ResourceTypeID
    {
        Report = 163
    }
}
