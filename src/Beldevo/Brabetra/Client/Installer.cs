/*
 * Registers two wrappers with the keyed factory: whenever a request- or fault-handler dictionary
 * is built, the wrapper takes the dictionary from next and hands it to LoadMap with this assembly
 * and an attribute type.
 */
using System.Collections.Generic;
using System.Reflection;

using Beldevo.Collections;
using Beldevo.Reflection;

namespace Beldevo.Brabetra.Client {
	[ElecrocExtension]
	class Installer {
		static void ExtMain( IKeyedFactory<System.Type, object> hub ) {
			// The cast throws InvalidCastException if next returns anything but this exact
			// dictionary type.
			hub.Wrap<Dictionary<System.Type, IRequestHandler>>( 0, ( o, next ) => LoadHelper<System.Type, IRequestHandler>.LoadMap( typeof( RequestTypeAttribute ),
					Assembly.GetExecutingAssembly(), (Dictionary<System.Type, IRequestHandler>)next( o ) ) );
		    hub.Wrap<Dictionary<System.Type, IFaultHandler>>( 0, ( o, next ) => LoadHelper<System.Type, IFaultHandler>.LoadMap( typeof( FaultTypeAttribute ),
                    Assembly.GetExecutingAssembly(), (Dictionary<System.Type, IFaultHandler>)next( o ) ) );
		}
	}
}
