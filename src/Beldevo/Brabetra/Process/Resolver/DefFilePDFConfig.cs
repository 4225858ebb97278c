/*
 * For a fixed set of node type IDs, wraps each resolved node's INodeProcess in a BreakFilePDF,
 * passing 64 to Wrap. As a result, resources sent to that process have PDF files split into their
 * pages. ExtMain hooks Config into the keyed resolver lookup.
 */
using Beldevo.Collections;
using System;

namespace Beldevo.Brabetra.Process.Resolver
{
    [ElecrocExtension]
    internal class DefFilePDFConfig
    {
        static INodeResolver Config(INodeResolver r, int typeID)
        {
            switch (typeID)
            {
                case 9:
                case 14:
                case 20:
                case 42:
                case 43:
                case 45:
                case 46:
                case 47:
                case 69:
                case 160:
                case 161:
                case 162:
                case 163:
                case 164:
                case 167:
                case 168:
                case 169:
                case 170:
                case 171:
                case 172:
                case 173:
                case 174:
                case 175:
                case 176:
                case 177:
                case 241:
                case 242:
                case 401:
                    // The existing process obtained from next becomes BreakFilePDF's Next, so the
                    // original processing still runs, now on the split resources.
                    r.Services.Wrap<INodeProcess>((o, next) => new BreakFilePDF() { Next = (INodeProcess)next(o) },
                        64);
                    break;
            }
            return r;
        }

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>((o, next) =>
                new KeyedDelegate<int, INodeResolver>()
                {
                    Next = (IKeyedPackager<int, INodeResolver>)next(o),
                    FindCall = (hub2, typeID) => 
                        {
                            var call = hub2.Find(typeID);
                            // Config runs after the inner factory builds the resolver; a null
                            // factory is passed through, so unknown type IDs stay unresolved.
                            if (call != null)
                                return ft => Config(call(ft), typeID);
                            return call;
                        }
                }
            );
        }
    }
}
