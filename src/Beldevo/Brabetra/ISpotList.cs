/*
 * Declares a COM-imported interface bound by its GUID, with a count, a reset call and a get_next
 * call that passes back a name, six floats and a flag.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra
{
    [ComImport]
    [Guid("95D0ABCB-D31C-409A-BED3-9F460CA7B37F")]
    public interface ISpotList
    {
        [DispId(1)]
        int count { get; }

        [DispId(2)]
        void get_next(out string pbstrName, out float fC, out float fM, out float fY, out float fK, out float fAngle, out bool pisOutput);
        
        [DispId(3)]
        void reset();
    }
}
