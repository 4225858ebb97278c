/*
 * Registers a dot-file JDF handler in the server's keyed handler registry during server init. The
 * handler writes dot-file resources as JDF input elements, grouped by the page they belong to.
 */
namespace Beldevo.Brabetra.Jdf.Accessor
{
	using System;
	using System.Xml;
	using Beldevo.Brabetra.Stock;
	using Beldevo.Brabetra;
	using System.Collections.Generic;
	using System.Linq;
   
    using Beldevo.Collections;

	[ElecrocExtension]
	internal class DotFileAccessor  
	{
		private static void InitJDFHandler(object src, ServerInitEventArgs args)
		{
			var finder = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler >>();
			if (finder == null)
			{
				// The registry is not available yet, so the method subscribes itself again and
				// retries on the next reinit.
				args.Reinit += InitJDFHandler;
				return;
			}

			finder.Register((int)ResourceType.Dot, new JDFHandler());
		}
      
        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
			hub.Connect<ServerInitEventArgs>(InitJDFHandler);
        }

		private class JDFHandler: ResourceAccessor
		{
			public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
			{
				JdfXML jdf = new JdfXML(doc);

				int group = 0;
				// Groups come in the order each page ID first appears. For example, pages A, A, B
				// give group numbers 0, 0, 1.
				foreach(var sameDot in from o in res.Cast<DotFile>()
										group o by o.DotPage.ID) {
					foreach (DotFile dot in sameDot) 
					{
						XmlElement node = ResourceAccessor.CreateElement(jdf.InputDoc, dot, group);
						node.SetAttribute("ResID", dot.ID.ToString());
					}
					++group;
				}
				
			}
		}
	}
}
