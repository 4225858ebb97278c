/*
 * Registers a JDF handler that writes page resources into a Surface input list once the server's
 * handler registry is available. Reading JDF back through this handler is not supported.
 */
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Brabetra;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    [ElecrocExtension]
    class PagePDFAccessor
    {
        private class JDFHandler : ResourceAccessor
        {
            public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
            {
                JdfXML jdf = new JdfXML(doc);
                XmlElement list = jdf.InputDoc;
                list.SetAttribute("ResType", "Surface");

                // Each resource is cast to PageFile, so any other IResource in the sequence raises
                // InvalidCastException.
                foreach (PageFile file in res)
                    file.WriteJDF(list);
            }

            public override IEnumerable<IResource> ReadJDF(DBContext db, XmlElement doc)
            {
                throw new NotSupportedException();
            }
        }

        static void InitJDFHandler(object src, ServerInitEventArgs args)
        {
            var pool = Beldevo.Collections.ServiceHubExtension.Find<Beldevo.Collections.IKeyedPackager<int, IResourceJDFHandler>>(ExtPoint.Services);
            // If the registry is not there yet, the method subscribes itself to Reinit and
            // returns, so registration is attempted again on the next init pass.
            if (pool == null)
            {
                args.Reinit += InitJDFHandler;
                return;
            }
            var handler = new JDFHandler();

            // One shared handler instance serves keys 161, 2 and 162.
            pool.Register(161, handler);
            pool.Register(2, handler);
            pool.Register(162, handler);
        }

        static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            hub.Connect<Beldevo.Brabetra.ServerInitEventArgs>(InitJDFHandler);
        }
    }
}
