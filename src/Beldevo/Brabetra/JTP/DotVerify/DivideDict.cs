/*
 * Splits a sheet face into one divided work per dictionary entry recorded for its PDF page, then
 * checks the hashes produced for those entries against the page's stored colour hashes. Divide
 * creates an avatar work item and links it to the incoming item. It subscribes to the host signal
 * to collect each child's TIFF product into a map keyed by entry index. It returns the child
 * works. The completion callback unsubscribes, compares colour sets and hash strings for every
 * entry, deletes the TIFF and preview files of entries that match, and trims the shared hash store
 * and InfoStore so that checked entries are not compared again.
 */
using System.Collections.Generic;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen;
using System;
using System.IO;

namespace Beldevo.Brabetra.JTP.DotVerify
{

    [Serializable]
    public class DivideDict : WrapDivideV
    {
        public override int Ordinal
        {
            get { return 1; }
        }


        protected override IDividedInput Divide(IWorkItem item)
        {
            ISheetFace face;
            // Items that carry no ISheetFace document data are not divided; returning null leaves
            // them undivided.
            if (!item.DocItemData<ISheetFace>(out face))
                return null;

            var divideitem = item as IDividedWorkItem;

            if (divideitem == null)
                return null;

            //非屏幕处理输入
            if (divideitem.DivideIndex is RIPDictIndex)
                return null;

            // Only the first page of the face is checked. PageNo is zero-based here, while the
            // InfoStore and hash store use one-based numbers, so page 0 is looked up as 1.
            var page = face.Contents().First();
            int PageNo = page.PageNo + 1;
            string PathName = page.PathName;  

            var allinfo = item.StepDict().Find<Dictionary<string, InfoStore>>();
            var Pageinfo = allinfo[PathName].GetPageInfo(PageNo);

            // Both casts throw InvalidCastException if the ancestor is not an IExecItem or its
            // Origin is not an OperItem; oper is used only for reporting.
            var ii = (IExecItem)item.Ancestor();

            var oper = (OperItem)ii.Origin;

            var avatar = WorkItem.Avatar(item);
          
            var result = new Dictionary<int, ITiffPage>();

            item.Start();

            WorkItem.ChainAbort(item, avatar);

            // Host.Signal is shared by every work on the host, so the handler keeps only products
            // whose parent is this avatar. It stores each product under the ParamIndex given to
            // that child below. A second product with the same index makes Dictionary.Add throw.
            EventHandler<RipProductArgs> call = (o, a) =>
            {
                var work = (IDividedWorkItem)a.Work;

                if (work.Parent != avatar)
                    return;

                var index = (RIPDictIndex)work.DivideIndex;
                result.Add(index.ParamIndex, (ITiffPage)a.Product.ItemData);
            };
            // The handler is connected before the child works are created, so no product can
            // arrive unseen. It is disconnected first thing in the completion callback.
            Host.Signal.Connect(call);

            WorkItem.ChainComplete(avatar, item, (o) =>
            {
                Host.Signal.Disconnect(call);

                var hashStore =  (HashStore)item.StepParam()[typeof(HashStore)];
                var hashResultDic = hashStore.GetHashDict();

                var doc = ProductItemAct.Activate(new TiffPages(result));

                // If the hash store has nothing for this PDF path or page, the page cannot be
                // verified. The product is still raised and the item is completed as Faulted.
                if (!hashResultDic.ContainsKey(PathName))
                {
                    var info1 = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                    oper.Report("DotVerify", info1, 2);
                    Host.Signal.Raise(new ProductDoVerifyArgs() { Work = item, Product = doc });
                    item.Complete(ItemStatus.Faulted);
                    return;
                }

                var hashResult = hashResultDic[PathName];
            
                if (!hashResult.ContainsKey(PageNo))
                {
                    var info1 = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                    oper.Report("DotVerify", info1, 2);
                    Host.Signal.Raise(new ProductDoVerifyArgs() { Work = item, Product = doc });
                    item.Complete(ItemStatus.Faulted);
                    return;
                }


                var hashResultDic2 = hashResult[PageNo];
                // Every check below reports its own message and then throws. Any other exception,
                // such as a missing key, also lands in the catch. In each case the product is
                // raised and the item is completed as Faulted instead of reaching the raise at the
                // end.
                try
                {
                    if (hashResultDic2.Count != Pageinfo.Count)
                    {
                        var info = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                        oper.Report("DotVerify", info, 2);
                        throw new System.ApplicationException();
                    }

                    // Indices are walked from 1 to the original count, so the entry keys must be
                    // 1..Count. max is taken once, so the removals below do not shorten the loop.
                    for (int index = 1, max = hashResultDic2.Count; index <= max; index++)
                    {
                        // The rendered colours must be exactly the stored colour names, compared
                        // in any order.
                        if (!MatchColors(hashResultDic2[index].Colors, Pageinfo[index].GetColorMD5s().Keys))
                        {
                            var info2 = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                            oper.Report("DotVerify", info2, 2);
                            throw new System.ApplicationException();
                        }

 
                        bool bMatch = true;
                        bool blocal = true; 
                        for (int j = 0; j < hashResultDic2[index].Colors.Count; j++)
                        {                          
                            // HashVals[j] belongs to Colors[j]. It is turned into hex text before
                            // it is compared with the stored string for that colour, and a colour
                            // with no stored hash counts as lost.
                            var hash = hashResultDic2[index].HashVals[j];
                            var str_hash = InfoHexConvert.ConvertHash2Hex(hash);
                            var infostore_hash = Pageinfo[index].GetColorMD5(hashResultDic2[index].Colors[j]);

                            if (string.IsNullOrEmpty(infostore_hash))
                            {
                                blocal = false;
                                var info1 = string.Format(Resource.VerifyCode_Lost, PathName, PageNo, index);
                                oper.Report("DotVerify", info1, 2);
                                throw new System.ApplicationException();
                            }
                            if (infostore_hash != str_hash)
                            {
                                bMatch = false;
                                var info2 = string.Format(Resource.VerifyCode_NotMatch, PathName, PageNo, index);
                                oper.Report("DotVerify", info2, 2);
                                throw new System.ApplicationException();
                            }
                        }

                        if (blocal)
                        {
                            if (bMatch)
                            {
                                // For a matched entry, each colour's TIFF file and its preview are
                                // deleted. The preview name replaces the extension, so "x/a.tif"
                                // becomes "x/a_Pre.jpg". A path with no dot makes Substring throw,
                                // which faults the item.
                                var tifpage = result[index];
                                foreach (var color in tifpage.Colors)
                                {
                                    var path = tifpage[color].PathName;
                                    File.Delete(path);
                                    path = path.Substring(0, path.LastIndexOf('.')) + "_Pre.jpg";
                                    File.Delete(path); 
                                }
                                result.Remove(index);

                                // Removal cascades from entry to page to path in the hash store,
                                // and likewise in the InfoStore. Once every entry of a page has
                                // matched, the page is gone from both.
                                hashResultDic2.Remove(index);

                                if (hashResultDic2.Count == 0)
                                {
                                    hashResultDic[PathName].Remove(PageNo);
                                }

                                if (hashResultDic[PathName].Count == 0)
                                {
                                    hashResultDic.Remove(PathName);
                                }
                                allinfo[PathName].GetPageInfo(PageNo).Remove(index);
                                if (allinfo[PathName].GetPageInfo(PageNo).Count == 0)
                                {
                                    allinfo[PathName].DeletPage(PageNo);

                                }
                                var info2 = string.Format(Resource.VerifyCode_Match, PathName, PageNo, index);
                                oper.Report("DotVerify", info2, 3);
                            }

                        }
                    }
                }
                catch
                {
                    Host.Signal.Raise(new ProductDoVerifyArgs() { Work = item, Product = doc });
                    item.Complete(ItemStatus.Faulted);
                    return;
                }
                Host.Signal.Raise(new ProductDoVerifyArgs() { Work = item, Product = doc });
            });

            // One child work is created for each stored entry of the page, with the entry key as
            // ParamIndex. ToArray forces all of them to be built before the input list is
            // returned.
            var works = Pageinfo.Select(inx =>
            {
                var index = new RIPDictIndex() { PageIndex = PageNo, ParamIndex = inx.Key };
                return DividedWorkV.Activate(avatar, index, avatar.Origin);
            });

            return new DividedInputListV(avatar, works.ToArray());
        }

        /// <summary>
        /// Sorts both sequences and compares them in order. {"M","C"} matches {"C","M"}, but
        /// duplicates count, so {"C","C"} does not match {"C"}.
        /// </summary>
        private bool MatchColors(IEnumerable<string> src, IEnumerable<string> des)
        {
            return src.OrderBy((o) => { return o; })
           .SequenceEqual(des.OrderBy((o) => { return o; }));
        }
    }
}
