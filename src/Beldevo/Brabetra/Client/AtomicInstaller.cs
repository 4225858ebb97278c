/*
 * When the extension entry point runs, creates one AtomicOP<AtomicDB> and registers it with the
 * hub, typed as IAtomicOP<AtomicDB>.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Client
{
	/// <summary>AtomicDB operation factory.</summary>
	[ElecrocExtension]
	class AtomicInstaller
	{
		#region Extension Point

		static void ExtMain(IKeyedFactory<Type, object> hub)
		{

			AtomicOP<AtomicDB> aop = new AtomicOP<AtomicDB>();

			hub.Register((IAtomicOP<AtomicDB>)aop);
		}

		#endregion
	}
}
