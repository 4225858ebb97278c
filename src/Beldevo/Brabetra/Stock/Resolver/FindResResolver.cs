/*
 * Registers one keyed table from resource type number to IResResolver as the hub's
 * IResResolverFinder, which the resolvers register themselves into.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using System;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Stock.Resolver {
    [ElecrocExtension]
    public class FindResResolver : KeyedPackager<int, IResResolver>, IResResolverFinder {

        static void ExtMain(IKeyedFactory<Type, object> hub) {
            hub.Register<IResResolverFinder>(new FindResResolver());
        }
    }
}
