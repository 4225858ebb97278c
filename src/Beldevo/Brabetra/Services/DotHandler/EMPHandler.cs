/*
 * Opens ".emp" files through a COM object created from a fixed class ID. The object it loads is
 * cast to an image interface and wrapped with the TIFF handler's reader function. Any other path
 * goes to the base handler. ExtMain places this handler in front of the one already registered, so
 * other files still reach it.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Services;
using Beldevo.Interop;
using Beldevo.RIP.Local;
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.Services.DotHandler
{
    [ElecrocExtension]
    class EMPHandler : DotFileHandler
    {
        static readonly Guid ClsID = new Guid("BE0A5F47-5411-46E4-872A-10FEFAF0790A");

        [Guid("73A73BD7-86C7-49A8-B1E7-FD1552A8EFB2")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeLibType(384)]
        internal interface IFMPUtils
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            Object LoadFile(string pathName);
        }

        public override IDotFileOpen Open(string pathName, IComHost host)
        {
            // The comparison is case-sensitive, so "scan.EMP" is passed on to the base handler.
            if (!pathName.EndsWith(".emp"))
            {
                return base.Open(pathName, host);
            }
            var fmp = host.FindOrCreate(o => (IFMPUtils)o.CreateCOM(ClsID, 1));
            try
            {
                var image = (IImageAccess2)fmp.LoadFile(pathName);
                return new ImageAccessOpen
                {
                    PathName = pathName,
                    Image = image,
                    Wrap2 = TiffHandler.Reader2(host)
                };
            }
            catch { }
            // A failed load or cast ends with null here and is not retried by the base handler.
            return null;
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // Next is the handler the wrapped registration produces for the same owner.
            hub.Wrap<IDotFileHandler>((owner, call) => new EMPHandler { Next = (IDotFileHandler)call(owner) });
        }
    }
}
