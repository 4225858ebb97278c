namespace Beldevo.Interop
{
    /// <summary>
    /// COM 调用的返回码
    /// </summary>
    public static class COMRetCode
    {
        public const uint SUCCESS = 0;
    }
}
