/*
 * IUnknown-based COM interface imported by GUID, used for initialising with three IDs and for
 * adding slave machines by name.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP
{
    [Guid("4529498A-6ED7-4CC2-9C0A-CF5C5A511E6A")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    interface IJTPManaged
    {
        void Initialize(uint DID, uint JTPID, uint MainJTPID);

        void AddSlave(string machine);
    }
}
