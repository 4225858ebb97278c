/*
 * Declares the dual COM interface for booklet imposition, with fixed dispatch IDs so late-bound
 * clients reach Initial as 1 and Process as 2.
 */
using System;
using System.Runtime.InteropServices;

namespace SimpleJTP.ImposeCOM
{
    [GuidAttribute("C1FB0164-0547-48DC-B006-92DE8A2BA086")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    interface IBookletImpose
    {
        [DispId(1)]
        Boolean Initial(string machineName);

        [DispId(2)]
        int Process(string jdfPath,
                    string jobPath,
                    string templatePath,
            int jobID, int nodeID, int nodeRowID, float paperWidth, float paperHeight);

    }
}
