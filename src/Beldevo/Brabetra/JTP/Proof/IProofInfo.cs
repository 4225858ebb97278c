/*
 * COM interface whose ProofStatus returns a raw int; its GUID matches IPrintInfo's GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP.Proof
{
    [Guid("8D9E67B4-BA63-4683-971D-7B9E6A072A34")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IProofInfo
    {
         [PreserveSig]
        int ProofStatus();
    }
}
