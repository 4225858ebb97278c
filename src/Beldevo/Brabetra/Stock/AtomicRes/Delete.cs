namespace Beldevo.Brabetra.Stock.AtomicRes
{
    /// <summary>
    /// 删除资源(连同依赖它而不能独立存在的资源), 注册在 AtomicDB 上
    /// </summary>
    public delegate void Delete(int resID);
}
