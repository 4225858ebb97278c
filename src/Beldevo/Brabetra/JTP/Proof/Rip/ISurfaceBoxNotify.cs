/*
 * COM callback interface with its own GUID, receiving four-float bounding boxes through ReportBBox
 * and ReportBBox2.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    [Guid("43538415-D93C-4759-8E41-8CA0EB09B2D2")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ISurfaceBoxNotify
    {
        void ReportBBox([MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] float[] bbox);
        void ReportBBox2([MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] float[] bbox);
    }
}
