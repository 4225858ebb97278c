/*
 * At startup, wraps the resolvers for node types 18, 71, 82, 83 and 16 so that each maps
 * INodeProcessJDF to its own reader class. Type 16 also gets a PreflightProcessJDF decorator whose
 * Next is the INodeProcessJDF that the node's services produce. In a separate wrap at priority
 * 256, types 20 and 18 get a FilterInput in front of their INodeProcess. That filter keeps input
 * resources whose type is neither 3 nor 4.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock.AtomicRes;

namespace Beldevo.Brabetra.Process.Resolver
{
    [ElecrocExtension]
    class TrapOrPreflightConfig
    {
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(delegate()
            {
                //Trap
                IKeyedPackager<int, INodeResolver> ret = ExtPoint.Services.Find<IKeyedPackager<int, INodeResolver>>();

                // Each wrapper first builds the resolver through next and then adds its own
                // mapping to the result.
                ret.Wrap(18, -128,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver node = next(o);
                       node.NodeSvcMap<INodeProcessJDF, TrapOrPreflightProcessJDF>();

                       return node;
                   }
                   );

                ret.Wrap(71, -128,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver node = next(o);
                       node.NodeSvcMap<INodeProcessJDF, BarCodeProcessJDF>();

                       return node;
                   }
                   );

                ret.Wrap(82, -128,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver node = next(o);
                       node.NodeSvcMap<INodeProcessJDF, PageNumberProcessJDF>();

                       return node;
                   }
                   );

                ret.Wrap(83, -128,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver node = next(o);
                       node.NodeSvcMap<INodeProcessJDF, MarkerProcessJDF>();

                       return node;
                   }
                   );

                ret.Wrap(16, -128,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver node = next(o);
                       // The decorator is registered on the same node before the
                       // TrapOrPreflightProcessJDF mapping is added, and it wraps whatever
                       // INodeProcessJDF call(hub2) returns.
                       node.Services.Wrap<INodeProcessJDF>(0, delegate(IKeyedFactory<Type, object> hub2, Func<IKeyedFactory<Type, object>, object> call)
                       {
                           return new PreflightProcessJDF()
                           {
                               Next = (INodeProcessJDF)call(hub2)
                           };
                       });

                       node.NodeSvcMap<INodeProcessJDF, TrapOrPreflightProcessJDF>();

                       return node;
                   }
                   );

                // WrapMulti applies one wrapper to types 20 and 18, so type 18 gets both the trap
                // reader mapping above and the input filter.
                ret.WrapMulti(256,
                   delegate(IKeyedFactory<int, INodeResolver> o, Func<IKeyedFactory<int, INodeResolver>, INodeResolver> next)
                   {
                       INodeResolver ret_ = next(o);
                       InstallFilter(ret_);
                       return ret_;
                   },
                   20, 18);

                return true;
            });
        }

        private static void InstallFilter(INodeResolver r)
        {
            // The node's INodeProcess, obtained through next(o), becomes Next of a FilterInput.
            r.Services.Wrap<INodeProcess>(256,
                    delegate(IKeyedFactory<Type, object> o, Func<IKeyedFactory<Type, object>, object> next)
                    {
                        return new FilterInput() 
                        {
                            Next = (INodeProcess)next(o),
                            Call = delegate(IResource e) { return e.ResType != 4 && e.ResType != 3; }
                        };
                    }
            );
        }
    }
}
