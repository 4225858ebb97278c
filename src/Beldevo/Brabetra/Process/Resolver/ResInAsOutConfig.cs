/*
 * Provides two node behaviours. BreakFilePDF sits in front of another INodeProcess and forwards
 * every call to it, replacing each PDF resource in the passed sequences with its pages. For the
 * listed node type IDs, ResInAsOutConfig wraps the node's INodeResList in ResListEmpty. It also
 * maps INodeProcessJDF to NodeJDFInAsOut, which reads an operation's output as the resources named
 * in the returned JDF.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.Process.Resolver
{
    public class BreakFilePDF : INodeProcess, INodeService
    {
        /// <summary>
        /// Next must be set before any other member is used, since every member forwards to it.
        /// </summary>
        public INodeProcess Next
        {
            get;
            set;
        }

        /// <summary>
        /// This is a lazy iterator: resources with ResType 4 are cast to PDFFile and yielded as
        /// their Pages in order, and all other resources pass through unchanged. For example, a PDF
        /// with three pages followed by one page file yields four items. The expansion happens when
        /// the receiver enumerates, and it repeats on each new enumeration.
        /// </summary>
        public IEnumerable<IResource> Break(IEnumerable<IResource> res)
        {
            foreach (IResource r in res)
            {
                if (r.ResType == 4)
                {
                    PDFFile pdf = (PDFFile)r;
                    foreach(PageFile p in pdf.Pages)
                    {
                        yield return p;
                    }
                }
                else
                {
                    yield return r;
                }
            }
            
            yield break;
        }

        #region INodeResource 成员

        public IEnumerable<IResource> Input
        {
            get
            {
                // The getter returns what Next holds, so after a set it gives the already split
                // sequence.
                return Next.Input;
            }
            set
            {
                Next.Input = Break(value);
            }
        }

        public void Merge(IEnumerable<IResource> res)
        {
            Next.Merge(Break(res)); 
        }

        #endregion

        #region INodeProcess 成员

        public bool Hold
        {
            get
            {
                return Next.Hold;
            }
            set
            {
                Next.Hold = value;
            }
        }

        public int Commit(IEnumerable<IResource> res, int prior, params string[] extensions)
        {
            return Next.Commit(Break(res), prior, extensions);
        }

        public int FlowIn(IEnumerable<IResource> res, int prior = Int32.MinValue)
        {
            return Next.FlowIn(Break(res), prior);
        }

        #endregion

        #region INodeService 成员

        public Beldevo.Brabetra.DB.Node DBRow
        {
            get
            {
                return Next.DBRow;
            }
            set
            {
                Next.DBRow = value;
            }
        }

        #endregion
    }


    [ElecrocExtension]
    internal class ResInAsOutConfig
    {
        static INodeResolver Config(INodeResolver r, int typeID)
        {
            switch (typeID)
            {
                case 28:
                case 29:
                case 40:
                case 41:
                case 43:
                case 44:
                case 47:
                case 160:
                case 161:
                case 164:
                case 165:
                case 166:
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
                case 240:
                case 241:
                case 242:
                    // The upstream INodeResList from next is kept as ResListEmpty's Next, which
                    // still serves reads of Output.
                    r.Services.Wrap<INodeResList>((o, next) =>
                        new ResListEmpty() { Next = (INodeResList)next(o) },
                        0);
                    // Registers NodeJDFInAsOut as the node's INodeProcessJDF, so JDF results are
                    // read through its ReadOutput.
                    r.NodeSvcMap<INodeProcessJDF, NodeJDFInAsOut>();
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
                            if (call != null)
                                return ft => Config(call(ft), typeID);
                            return call;
                        }
                }
            );
        }

        public class NodeJDFInAsOut : INodeProcessJDF, INodeService
        {
            Beldevo.Brabetra.DB.Node bd;
            public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
            {
                // Parses resource IDs out of the operation's JDF and loads them; ToList
                // materialises them once, so the same objects are both marked and returned. Only a
                // zero result marks them as latest, through the node's INodeProcess2, which needs
                // DBRow to be set first.
                var ids = ExtPoint.Services.Find<IReadResInList>().Parse(op.JDF);
                var list = ResourceExtension.Load(db, ids).ToList();
                if (op.Result == 0)
                {
                    var s2 = DBRow.FindService<INodeProcess2>();
                    s2.MarkLatest(list);
                }
                return list;
            }

            public Beldevo.Brabetra.DB.Node DBRow
            {
                get { return bd; }
                set { bd = value; }
            }
        }

        //协助输入输出端口进行资源匹配操作
        public class ResListEmpty : NodeServiceWrap<INodeResList>, INodeResList, INodeService
        {
            #region INodeResList 成员

            public IEnumerable<IResource> Output
            {
                get
                {
                    return Next.Output;
                }
                set
                {
                    // Output cannot be replaced through this wrapper; any attempt throws
                    // NotSupportedException.
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Merged resources are discarded, and Next never receives them.
            /// </summary>
            public void Merge(IEnumerable<IResource> res)
            {

            }

            #endregion
        }
    }
}
