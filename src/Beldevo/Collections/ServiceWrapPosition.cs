namespace Beldevo.Collections
{
    /// <summary>
    /// hub.Wrap 的次序(大的在外层, 先被调用)
    /// </summary>
    public static class ServiceWrapPosition
    {
        public const int Middle = 0;
    }
}
