using System;
using System.Runtime.InteropServices;

namespace Beldevo.Interop
{
    /// <summary>
    ///     The identity (COAUTHIDENTITY) that <see cref="NTAuthInfo"/> authenticates with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AuthId
    {
        public IntPtr User;
        public uint UserLength;
        public IntPtr Domain;
        public uint DomainLength;
        public IntPtr Password;
        public uint PasswordLength;
        public uint Flags;
    }
}
