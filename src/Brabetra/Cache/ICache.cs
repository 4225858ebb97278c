namespace Brabetra.Cache
{
    /// <summary>
    ///     What every cache kept by an <see cref="ICacheManager"/> is.
    /// </summary>
    public interface ICache
    {
    }
}
