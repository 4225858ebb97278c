/*
 * COM interface on IUnknown, identified by its GUID, that takes a width, height and type and
 * returns a flag by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF
{

    [ComImport]
    [Guid("FBB211CB-9FC4-4dbc-A5BC-3C0283BA2639")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPDFMergeSheetLevel
    {
        void ReportValid(float fParamW, float fParamH, Int32 type, ref bool bH);
    }
}
