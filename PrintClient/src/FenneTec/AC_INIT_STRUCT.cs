using System.Runtime.InteropServices;

namespace FenneTec
{
    /// <summary>
    /// Start-up parameters of the anti-copy library fzac.dll
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AC_INIT_STRUCT
    {
    }
}
