/*
 * Tries every path as a TIFF using an image COM object obtained from the host. It returns an open
 * wrapper when the image reports valid; otherwise it closes the image and defers to the base
 * handler. Reader2 builds a function that turns an object into a reader proxy, and EMPHandler
 * reuses it.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Services;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.RIP.Local;
using System;

namespace Beldevo.Brabetra.Services.DotHandler
{
    [ElecrocExtension]
    class TiffHandler : DotFileHandler
    {
        public static Func<object, Object> Reader2(IComHost host)
        {
            return o =>
            {
                // The utils object is looked up each time the returned function runs, not when
                // Reader2 is called.
                var utils = host.FindOrCreate(h => (IImageUtils)COMActivator.HostCOM<ImageUtilsClass>(h));
                return utils.DotReader2Proxy(o);
            };
        }

        public override IDotFileOpen Open(string pathName, IComHost host)
        {
            var image = host.FindOrCreate(o => (IImageAccess)COMActivator.HostCOM<ImageAccessClass>(o));
            try
            {
                image.LoadTiff(pathName);
                // Zero means the load gave no usable image, so it is closed and the base handler
                // gets the path.
                if (image.IsValid != 0)
                {
                    return new ImageAccessOpen
                    {
                        PathName = pathName,
                        Image = (IImageAccess2)image,
                        Wrap2 = Reader2(host),
                    };
                }
                image.Close();
            }
            catch
            {
                image.Close();
            }
            // Reached after an invalid image or an exception, both of which closed the image
            // first.
            return base.Open(pathName, host);
        }

        static void ExtMain(IKeyedFactory<System.Type, object> hub)
        {
            hub.Register<IDotFileHandler>(new TiffHandler());
        }
    }
}
