/*
 * For node type 44, wraps the resolver's INodeProcessJDF service in DeleteTiff, which can hide the
 * operation's output resources. ExtMain intercepts lookups and sends only type 44 through Config,
 * which registers the wrapper around the previous service. On each ReadOutput call, the
 * OutputParams flag in the operation's JDF decides whether to return nothing or to delegate.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Process.Behavior
{
    [Beldevo.Brabetra.ElecrocExtension]
    class TiffExportDelete
    {
        public class DeleteTiff : NodeServiceWrap<INodeProcessJDF>, INodeProcessJDF, INodeService
        {
            bool IsDeleteTiff(OperResult op)
            {
                // The XPath searches the whole JDF subtree for the first OutputParams element.
                var OutputParamsXml = op.JDF.SelectSingleNode(
                    ".//OutputParams"
                    ) as XmlElement;

                string isDel = OutputParamsXml.GetAttribute("FZ_DeleteDotFile");
                // The comparison ignores case, so "TRUE" or "True" enable deletion; any other
                // value returns false.
                return string.Compare(isDel, "true", true) == 0;
            }

            public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
            {
                if (IsDeleteTiff(op))
                {
                    // An empty array is returned instead of delegating, so no output resources are
                    // reported when deletion is requested.
                    return new IResource[] { };
                }
                else
                    return Next.ReadOutput(db, op);
            }
        }

        static INodeResolver Config(INodeResolver ret)
        {
            ret.Services.Wrap<INodeProcessJDF>(0,
                (o, next) => new DeleteTiff
                {
                    Next = (INodeProcessJDF)next(o)
                });
            return ret;
        }

        private static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.Wrap(0, (o, next) => new KeyedDelegate<int, INodeResolver>
            {
                Next = next(o),
                FindCall = (hub2, typeID) =>
                {
                    var call = hub2.Find(typeID);
                    if (call == null) return call;
                    // Every type ID other than 44 keeps its original creator untouched.
                    if (typeID != 44) return call;
                    return hub3 => Config(call(hub3));
                },
            });
        }

    }

}
