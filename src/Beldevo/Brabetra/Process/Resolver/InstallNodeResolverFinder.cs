/*
 * Sets up the node-resolver packager: it registers a base KeyedPackager, adds a wrapper at order
 * -127 that rewraps the inner result in a new KeyedPackager, and adds a buffered wrapper that
 * turns the result into a keyed singleton, so each key resolves once.
 */
using System;

using Beldevo.Brabetra;
using Beldevo.Collections;

using Beldevo.Brabetra.Client;

namespace Beldevo.Brabetra.Process.Resolver
{
    [ElecrocExtension]
    class InstallNodeResolverFinder
    {
        static void ExtMain(IKeyedFactory<Type,object> hub)
        {
            hub.Register<IKeyedPackager<int, INodeResolver>>(new KeyedPackager<int, INodeResolver>());

            hub.Wrap<IKeyedPackager<int,INodeResolver>>(-127, (o, next) => //高频拦截
            {
                var p = (IKeyedPackager<int,INodeResolver>)next.Invoke(o);
                return new KeyedPackager<int,INodeResolver>(p);
            });

            hub.WrapBuffered<IKeyedPackager<int,INodeResolver>>(1024, (o, next) => 
            {
                var p = (IKeyedPackager<int,INodeResolver>)next.Invoke(o);
                return p.KeyedSingleton();
            });

        }

    }
}
