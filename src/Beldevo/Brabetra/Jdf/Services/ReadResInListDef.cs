/*
 * Supplies the resource index list read from a JDF root: the layout input resources, or the
 * document input resources when the layout list is null. ExtMain registers one instance directly
 * with the hub.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf.Services
{
    [ElecrocExtension]
    class ReadResInListDef : IReadResInList
    {
        public IList<int> Parse(XmlElement root)
        {
            JdfXML xmldoc = new JdfXML(root);
            var inLayoutRes = JDFExtension.InLayoutRes(xmldoc);
            if (inLayoutRes == null)
                inLayoutRes = JDFExtension.InDocRes(xmldoc);

            return inLayoutRes;
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IReadResInList>(new ReadResInListDef());
        }
    }
}
