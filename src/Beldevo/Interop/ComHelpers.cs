/*
 * Defines unsigned COM and RPC security constants: the authorization and authentication services,
 * the impersonation and authentication levels, and the capability flags.
 */
using Beldevo.Interop;
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Beldevo.Interop
{
    public enum RPC_AuthZ : uint
    {
        None = 0,
        Name = 1,
        DCE = 2,
        /// <summary>
        /// All bits set (0xffffffff) is the default sentinel and does not fit a signed 32-bit
        /// value, so the enum is based on uint.
        /// </summary>
        Default = 0xffffffff
    }
    public enum RPC_AuthN : uint
    {
        None = 0,
        Winnt = 10,
        Default = 0xffffffff
    }
    public enum RPC_ImpLevel : uint
    {
        /// <summary>
        /// Members take the implicit values 0 to 4 in declaration order, so reordering them changes
        /// the number that native code receives.
        /// </summary>
        Default,
        Anonymous,
        Identify,
        Impersonate,
        Delegate
    }
    public enum RPC_AuthnLevel : uint
    {
        Default,
        None,
        Connect,
        Call,
        PKT,
        PKT_Integrity,
        PKT_Privacy
    }

    public enum OLE_AuthN_Caps : uint
    {
        /// <summary>
        /// Each capability is a single bit, and bits are combined with bitwise OR: EOAC_MUTUAL_AUTH
        /// | EOAC_STATIC_CLOAKING gives 0x21, while EOAC_NONE, being zero, adds nothing.
        /// </summary>
        EOAC_NONE = 0x0u,
        EOAC_DEFAULT = 0x800u,

        EOAC_MUTUAL_AUTH = 0x1u,
        EOAC_STATIC_CLOAKING = 0x20u,
        EOAC_DYNAMIC_CLOAKING = 0x40u,
        EOAC_ANY_AUTHORITY = 0x80u,
        EOAC_MAKE_FULLSIC = 0x100u,
        EOAC_SECURE_REFS = 0x2u,
        EOAC_ACCESS_CONTROL = 0x4u,
        EOAC_APPID = 0x8u,
        EOAC_DYNAMIC = 0x10u,
        EOAC_REQUIRE_FULLSIC = 0x200u,
        EOAC_AUTO_IMPERSONATE = 0x400u,
        EOAC_NO_CUSTOM_MARSHAL = 0x2000u,
        EOAC_DISABLE_AAA = 0x1000u,
    }
}
