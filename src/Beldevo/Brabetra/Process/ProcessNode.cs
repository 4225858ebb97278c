/*
 * Merges page files held by a database-backed node and commits each merged group through
 * DBNodeHelper.CommitDB. Commit picks the path from the ManualRule mode: UseAutoRule goes to
 * DBFlowIn, which pairs each file with a counterpart among the node's inputs by name and path
 * postfix, and the other modes go to DBCommit, which groups the given files by position. Both are
 * lazy iterators that the callers drain with ToArray, so every group is committed and the first
 * result is returned. MergeInDBTrans runs inside those iterators and merges resources into the
 * node's process before their commits.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using System;
using System.IO;


namespace Beldevo.Brabetra.Process
{
    internal class NodeProcessDB : NodeProcessDef
    {
        public override int Commit(IEnumerable<IResource> res, int prior, params string[] extensions)
        {
            IJTPNode parent = (IJTPNode)DBRow.WrapNode();
            var param = new DBParam(parent.Parameter);

            switch (param.ManualProcessMode)
            {
                case DBParam.ManualMode.UseAutoRule:
                    // ToArray drains the whole lazy sequence, so every pairing is committed. The
                    // first value is returned, or -1 when nothing was yielded, and it is 0 when
                    // the first pairing was skipped.
                    return DBFlowIn(DBRow, res, prior).DefaultIfEmpty(-1).ToArray()[0];
            }

            // Materializing the sequence forces every merge in DBCommit to run; with
            // MergeFirstWithOthers and a single file nothing is yielded, giving -1.
            var queries = DBCommit(DBRow, res, prior).ToArray();
            return queries.Count() <= 0 ? -1 : queries[0];
        }

        public override int FlowIn(IEnumerable<IResource> res, int prior)
        {
            return DBFlowIn(DBRow, res, prior).DefaultIfEmpty(-1).ToArray()[0];
        }

        public IEnumerable<int> DBCommit(Beldevo.Brabetra.DB.Node row, IEnumerable<IResource> res, int prior)
        {
            var parent = (IJTPNode)row.WrapNode();
            var param = new DBParam(parent.Parameter);

            // Every resource must be a PageFile, or the cast throws InvalidCastException.
            PageFile[] mapped = res.ToList().Cast<PageFile>().ToArray();

            string body = string.Empty;

            // Because this method is an iterator, the merge runs only when enumeration starts, and
            // it runs before the first commit.
            MergeInDBTrans(res);

            switch (param.ManualProcessMode)
            {
                case DBParam.ManualMode.MergeInPairs:
                    // Files are taken two at a time in input order, so five files give the groups
                    // 0+1, 2+3 and 4 alone, each using its first file's page number.
                    for (int fileIdx = 0; fileIdx < mapped.Length; fileIdx += 2)
                    {
                        var merging = fileIdx != mapped.Length - 1 ?
                            new List<PageFile>
                            {
                                mapped[fileIdx],
                                mapped[fileIdx + 1]
                            } :
                            new List<PageFile> { mapped[fileIdx] };
                        body = BuildBodyName(merging, param);

                        yield return DBNodeHelper.CommitDB(row, merging.Cast<IResource>(),
                            body, mapped[fileIdx].Label.OrgPageNo, prior);
                    }
                    break;
                case DBParam.ManualMode.MergeFirstWithOthers:
                    for (int fileIdx = 1; fileIdx < mapped.Length; ++fileIdx)
                    {
                        // The first file joins every later file, and the committed page number
                        // comes from the later file.
                        var merging = new List<PageFile> { mapped[0], mapped[fileIdx] };

                        body = BuildBodyName(merging, param);

                        yield return DBNodeHelper.CommitDB(row, merging.Cast<IResource>(),
                            body, mapped[fileIdx].Label.OrgPageNo, prior);
                    }
                    break;
                case DBParam.ManualMode.MergeALL:
                    body = BuildBodyName(mapped, param);

                    // An empty input throws IndexOutOfRangeException here, since mapped[0] is read
                    // for the page number.
                    yield return DBNodeHelper.CommitDB(row, res, body, mapped[0].Label.OrgPageNo, prior);
                    break;
                default:
                    throw new System.NotSupportedException();
            }

        }
        public IEnumerable<int> DBFlowIn(Beldevo.Brabetra.DB.Node row, IEnumerable<IResource> res, int prior)
        {
            var parent = (IJTPNode)row.WrapNode();
            var param = new DBParam(parent.Parameter);

            List<OutputInfo> queriedFiles = new List<OutputInfo>();

            foreach (var r in res)
            {
                // Files without an expected postfix are skipped entirely and are not merged into
                // the node.
                var post = DBNodeHelper.PostfixExpected((PageFile)r, param);
                var inRes = new List<IResource> { r };
                if (post.Length <= 0)
                    continue;

                var title = ((PageFile)r).Label.Title;
                // The base name is the title up to its last underscore; a title with no underscore
                // makes Substring throw ArgumentOutOfRangeException.
                var name = title.Substring(0, title.LastIndexOf('_'));
                string otherPost = "";
                // The counterpart postfix swaps the ad and content marks, and any other postfix
                // leaves it empty.
                if (string.Compare(post, param.AdPostfix, true) == 0)
                    otherPost = param.ContentPostfix;
                if (string.Compare(post, param.ContentPostfix, true) == 0)
                    otherPost = param.AdPostfix;
                var pathPost = PathPostfix(((PageFile)r).FileName, otherPost);

                using (var ctx = DBContext.Default())
                {
                    var _parent = ctx.LoadNode(row.ID);
                    // Candidates come from the node's inputs loaded in this context. Each must
                    // match both the base name plus this file's own postfix and the path tail that
                    // PathPostfix finds.
                    var pages = _parent.Service<INodeProcess>().Input
                        .Where(p =>
                        {
                            bool sameName = string.Compare(
                                Path.ChangeExtension(((PageFile)p).Label.Title, null).ToLower(), (name + post).ToLower(), true) == 0;
                            bool samePath = string.Compare(
                                PathPostfix(((PageFile)p).FileName, post).ToLower(), pathPost.ToLower(), true) == 0;
                            return sameName && samePath;
                        }).ToList();

                    // This file is merged into the node even when no candidate is found below.
                    MergeInDBTrans(inRes);

                    if (pages.Count <= 0)
                    {
                        continue;
                    }

                    // Ad files go first in the merge list, otherwise the candidate leads; this
                    // check is case-sensitive, while the earlier postfix comparisons are not.
                    bool _isAdFile = post == param.AdPostfix;
                    foreach (var p in pages)
                    {
                        var _anotherPage = (PageFile)p;
                        // For a first page, it merges when the candidate is also page one, or when
                        // this file is not part of a multi-page set and SMRule allows all pages;
                        // other cases yield 0.
                        if (((PageFile)r).Label.OrgPageNo == 1)
                        {
                            var depends = DBNodeHelper.DependOnMultiPagesFile((PageFile)r, res.ToArray());
                            if (_anotherPage.Label.OrgPageNo == 1 || (!depends && param.S2M_MergeAllPages))
                            {
                                var merging = _isAdFile ?
                                    new List<IResource> { Beldevo.Brabetra.Stock.ResourceExtension.Load(ctx, r.ID), p } :
                                    new List<IResource> { p, Beldevo.Brabetra.Stock.ResourceExtension.Load(ctx, r.ID) };

                                var info = this.BuildFlowName(merging.Cast<PageFile>(), param, _parent);
                                // OutputInfo equality compares Name and PageNo field by field, so
                                // the same output reached from both files of a pair is committed
                                // only once.
                                if (queriedFiles.Contains(info))
                                    continue;
                                queriedFiles.Add(info);

                                yield return DBNodeHelper.CommitDB(_parent.DBRow, merging, info.Name, info.PageNo, prior);
                            }
                            else
                            {
                                yield return 0;
                            }
                        }
                        else
                        {
                            // For later pages the multi-page test is made on the candidate, and
                            // matched multi-page files merge only when MMRule allows it and the
                            // page numbers agree.
                            var depends = DBNodeHelper.DependOnMultiPagesFile((PageFile)p, res.ToArray());
                            if ((depends && param.M2M_MergeMatchedPages &&
                                ((PageFile)p).Label.OrgPageNo == ((PageFile)r).Label.OrgPageNo) ||
                                (!depends && param.S2M_MergeAllPages))
                            {
                                var merging = _isAdFile ?
                                    new List<IResource> { Beldevo.Brabetra.Stock.ResourceExtension.Load(ctx, r.ID), p } :
                                    new List<IResource> { p, Beldevo.Brabetra.Stock.ResourceExtension.Load(ctx, r.ID) };

                                var info = this.BuildFlowName(merging.Cast<PageFile>(), param, _parent);
                                if (queriedFiles.Contains(info))
                                    continue;
                                queriedFiles.Add(info);

                                yield return DBNodeHelper.CommitDB(_parent.DBRow, merging, info.Name, info.PageNo, prior);
                            }
                            else
                            {
                                yield return 0;
                            }
                        }
                    }
                }
            }
        }

        static string PathPostfix(string fileName, string postfix)
        {
            string pathPost = "";
            // Example: for job_AD_x_p3.pdf and the postfix _AD, the text after the last _AD is
            // _x_p3.pdf, trimmed to its last _p segment, _p3.pdf; if the postfix is not found the
            // result is empty.
            int idx = fileName.ToLower().LastIndexOf(postfix.ToLower());
            if (idx != -1)
            {
                pathPost = fileName.Substring(idx + postfix.Length);
                int pageIdx = pathPost.ToLower().LastIndexOf("_p");
                if (pageIdx != -1)
                    pathPost = pathPost.Substring(pageIdx);
            }
            return pathPost;
        }

        private void MergeInDBTrans(IEnumerable<IResource> res)
        {
            // The node's resource-output lock is held for the whole transaction, including
            // SubmitChanges.
            using (NodeLocker.LockResOut(base.DBRow.ID))
            {
                var trans = Beldevo.Brabetra.DBTrans.Snapshot();
                trans.AutoCommit(db =>
                {
                    var extNode = db.LoadNode(base.DBRow.ID);
                    //in this transaction context, reload all mapped files
                    var mapped = db.Load(res.Select(o => o.ID));

                    var proc = extNode.Service<INodeProcess>();
                    proc.Merge(mapped);

                    db.SubmitChanges();
                });
            }
        }

        string BuildBodyName(IEnumerable<PageFile> res, DBParam param)
        {
            var mapped = res.Cast<PageFile>();
            // Only the first two titles are used, so a.pdf, b.pdf and c.pdf give a_b.
            if (mapped.Count() > 2)
                mapped = mapped.Take(2);

            return string.Join("_", mapped.Select(o => Path.ChangeExtension(o.Label.Title, null)).ToArray());
        }

        OutputInfo BuildFlowName(IEnumerable<PageFile> res, DBParam param, INode node)
        {
            int number = 1;
            var _res = res.ToArray();
            string name = _res[0].FileName;

            // Reserve appends both marks, Append adds an underscore and the fixed postfix, and
            // Remove keeps the first file's name unchanged.
            if (param.PostfixMode == DBParam.PostfixStatus.Reserve)
                name += (param.ContentPostfix + param.AdPostfix);
            else if (param.PostfixMode == DBParam.PostfixStatus.Append)
                name += ("_" + param.PostfixApended);

            // The larger of the two page numbers wins, so pages 1 and 3 give 3; at least two files
            // are required.
            number = _res[0].Label.OrgPageNo;
            if (number < _res[1].Label.OrgPageNo)
                number = _res[1].Label.OrgPageNo;
            return new OutputInfo { Name = name, PageNo = number };
        }


        struct OutputInfo
        {
            public string Name;
            public int PageNo;
        }
    }
}
