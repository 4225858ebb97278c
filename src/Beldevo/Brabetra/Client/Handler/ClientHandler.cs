/*
 * Request handlers that read, set and remove a node's input resources and register source files as
 * resources. The input query wraps each entry with its resource, sorts it by the requested key and
 * direction, and returns one info record per entry. Setting input loads the node's process service
 * and assigns the given resources in one committed transaction. Removal collects the file paths of
 * the resources while a context is open, deletes each resource atomically, then deletes the files
 * from disk. Adding source files loads or creates one resource per path.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using AtomicRes = Beldevo.Brabetra.Stock.AtomicRes;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// Pairs any payload with its resource so HandlerHelper.SortBox can order items by resource
    /// while the payload is carried along and taken back out after sorting.
    /// </summary>
    class ResSortBox<T> : IResSortBox
    {
        public T Value { get; set; }

        public IResource Resource { get; set; }
    }
    

    [RequestType(typeof(GetNodeInput))]
    class GetNodeInputHandler : RequestHandler<GetNodeInput, RetResInfo>
    {
        public override RetResInfo Process(GetNodeInput msg)
        {
            // Start tick for the elapsed milliseconds written in the finally block, whether the
            // request succeeds or throws.
            int begin=Environment.TickCount;
            try
            {

                var sortContext = HandlerHelper.SortContext(msg.SortType, msg.Descent);

                using (var db = DBContext.Default())
                {
                    var atomic = ExtPoint.Services.Atomic<AtomicDB, BatchNode.InList>();
                    // Each input entry is wrapped with its resource, sorted by msg.SortType and
                    // msg.Descent, then unwrapped back to the entry, so the sort key is the
                    // resource and not the entry.
                    var reslist = HandlerHelper.SortBox(
                        atomic(db, msg.NodeID).Select(o =>
                            new ResSortBox<BatchNode.ResBox>
                            {
                                Value   =  o,
                                Resource = o.Res
                            }), sortContext).Select(o => o.Value);
                    // Status is 1 when the reference stamp has reached the resource version, e.g.
                    // RefStamp 5 with Version 5 gives 1, but with Version 6 gives 0.
                    var ret = reslist.Select(o => new ResInfo
                    {
                        ParentID = o.ParentID,
                        ResID = o.Res.ID,
                        Type = o.Res.ResType,
                        Version = o.Res.Version,
                        Status = (o.RefStamp >= o.Res.Version) ? 1 : 0,
                    });
                    // ToArray runs the lazy query now, while db is still open.
                    return new RetResInfo { Info = ret.ToArray() };
                }
            }
            finally
            {
                System.Diagnostics.Debug.WriteLine("Input: "+(Environment.TickCount - begin) );
            }
            
        }
    }

    [RequestType(typeof(SetNodeInput))]
    class SetNodeInputHandler : RequestHandler<SetNodeInput>
    {
        public override ServerReturn Process(SetNodeInput msg)
        {
            return DBExtension.AutoCommit(new DBTrans(), db =>
           {
               var node = db.LoadNode(msg.NodeID);
               var proc = node.Service<INodeProcess>();
               proc.Input = db.Load(msg.Input);
               db.SubmitChanges();
               return ServerNoReturn.Value;
           });
        }
    }

    [RequestType(typeof(RemoveNodeInput))]
    class RemoveNodeInputHandler : RequestHandler<RemoveNodeInput, RetInt>
    {
        public override RetInt Process(RemoveNodeInput msg)
        {
            int status = 0;
            // Case-insensitive, so the same path given with different casing is deleted only once.
            HashSet<string> files = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            INode input;
            using (var db = DBContext.Default())
            {
                input = db.LoadNode(msg.NodeID);
                System.Diagnostics.Debug.Assert(input.NodeType == -1);
                // Paths are read before the resources are deleted below; Cast throws if any loaded
                // resource is not a SrcFile.
                files.UnionWith(db.Load(msg.ResID).Cast<SrcFile>().Select(o => o.PathName));
            }
            // Each id is deleted through the atomic delete operation, outside the context opened
            // above.
            var sres = ExtPoint.Services.Atomic<AtomicDB, AtomicRes.Delete>();
            foreach (var id in msg.ResID)
            {
                sres(id);
            }
            // Stops at the first file that cannot be deleted, returning 1 and leaving the
            // remaining files on disk; resources are already gone by then.
            foreach (var file in files)
            {
                try
                {
                    System.IO.File.Delete(file);
                }
                catch
                {
                    status = 1;
                    break;
                }
            }
            return new RetInt { Value = status };
        }
    }

    [RequestType(typeof(AddSrcFile))]
    class AddSrcFileHandler : RequestHandler<AddSrcFile, RetResInfo>
    {
        public override RetResInfo Process(AddSrcFile arg)
        {
            return DBContext.AutoCommit(arg, (db, request) =>
            {
                // LoadOrCreate is called with the fixed argument 1 and the path as key; PathName
                // is set each time so new records carry the path too.
                Func<string, SrcFile> func = file =>
                {
                    var res = db.LoadOrCreate<SrcFile>(1, file);
                    res.PathName = file;
                    return res;
                };
                var reslist = request.PathName.Select(func).ToList();
                db.SubmitChanges();
                // ParentID is set to the resource's own ID, since a new source file has no
                // separate parent here.
                return new RetResInfo { Info = reslist.Select(o => new ResInfo
                {
                    ResID = o.ID,
                    Type = o.ResType,
                    Version = o.Version,
                    ParentID = o.ID
                }).ToArray() };
            });
        }
    }
}
