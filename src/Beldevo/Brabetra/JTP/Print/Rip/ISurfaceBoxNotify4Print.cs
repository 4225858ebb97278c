/*
 * COM callback interface, IUnknown-based, that receives bounding boxes from native code as fixed
 * four-float arrays through ReportBBox and ReportBBox4Color.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    [Guid("B5A0F70D-4E06-4B7A-9E9A-0B452ACC4A3A")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ISurfaceBoxNotify4Print
    {
        void ReportBBox([MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] float[] bbox);
        void ReportBBox4Color([MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] float[] bbox);
    }
}
