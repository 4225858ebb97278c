/*
 * Checks the dot codes rendered for one sheet face against the codes expected for its source PDF.
 * Divide splits the face into one child work item per expected code entry of its first page. It
 * collects the TIFF pages those children produce from the host signal. When the avatar that
 * parents the children completes, it compares each stored per-color hash with the expected MD5
 * value. Matched entries lose their dot files and are pruned from the shared hash store and page
 * info. A mismatch marks the PDF as failed in the step's bool dictionary, and both outcomes raise
 * ProductDoVerifyArgs with the collected pages.
 */
namespace Beldevo.Brabetra.JTP.Norm
{
    using Beldevo.Brabetra.JTP;
    using Beldevo.Brabetra.JTP.DotVerify;
    using Beldevo.Brabetra.JTP.Screen;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Resource;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Resource = Beldevo.Brabetra.JTP.Resource;

    [Serializable]
    public class DivideDict : WrapDivideV
    {
        public override int Ordinal
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns null, leaving the item undivided, in three cases: its data is not an ISheetFace,
        /// it is not a divided item, or it already carries a RIPDictIndex, the index given to the
        /// children created below.
        /// </summary>
        protected override IDividedInput Divide(IWorkItem item)
        {
            Beldevo.Brabetra.JTP.Screen.ISheetFace data = null;
            if (ExecHelper.DocItemData<Beldevo.Brabetra.JTP.Screen.ISheetFace>(item, out data))
            {
                IDividedWorkItem item2 = item as IDividedWorkItem;
                if (item2 == null)
                {
                    return null;
                }
                if (item2.DivideIndex is RIPDictIndex)
                {
                    return null;
                }
                SheetPage page = data.Contents().First<SheetPage>();
                // SheetPage numbers count from 0 and page info counts from 1, so page 0 reads
                // entry 1.
                int PageNo = page.PageNo + 1;
                string PathName = page.PathName;
                // Shared step state keyed by PDF path: the expected verify info per PDF, and the
                // per-path verify flag that a failure below sets to false.
                Dictionary<string, InfoStore> allinfo = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, InfoStore>>();
                Dictionary<string, bool> resInfo = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, bool>>();
                Dictionary<int, VerifyInfo> Pageinfo = allinfo[PathName].GetPageInfo(PageNo);
                IExecItem exec = (IExecItem)DivideHelper.Ancestor(item);
                OperItem oper = (OperItem)exec.Origin;
                IWorkItem avatar = WorkItem.Avatar(item);
                // Each child's TIFF page, keyed by its ParamIndex, the same key used by Pageinfo
                // and by the stored hashes; products of children under another avatar are ignored.
                Dictionary<int, ITiffPage> result = new Dictionary<int, ITiffPage>();
                item.Start();
                WorkItem.ChainAbort(item, avatar);
                EventHandler<RipProductArgs> call = delegate (object o, RipProductArgs a)
                {
                    IDividedWorkItem work = (IDividedWorkItem)a.Work;
                    if (!object.ReferenceEquals(work.Parent, avatar))
                    {
                        return;
                    }
                    RIPDictIndex divideIndex = (RIPDictIndex)work.DivideIndex;
                    result.Add(divideIndex.ParamIndex, (ITiffPage)a.Product.ItemData);
                };
                base.Host.Signal.Connect<RipProductArgs>(call);
                // Runs once the avatar completes; the handler is disconnected first so no further
                // products land in result.
                WorkItem.ChainComplete(avatar, item, delegate (IWorkItem o)
                {
                    base.Host.Signal.Disconnect<RipProductArgs>(call);
                    HashStore store = (HashStore)Beldevo.Brabetra.JTP.Extension.StepParam(item)[typeof(HashStore)];
                    Dictionary<string, Dictionary<int, Dictionary<int, HashResultArgs>>> hashDict = store.GetHashDict();
                    IDocItem2 product = ProductItemAct.Activate(new TiffPages(result));
                    // Without hashes for this path and page nothing can be compared, so the
                    // product is raised and the item is completed with a query, leaving the verify
                    // flag as it was.
                    if (!hashDict.ContainsKey(PathName) || !hashDict[PathName].ContainsKey(PageNo))
                    {
                        string message = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                        oper.Report("DotVerify", message, 2);
                        base.Host.Signal.Raise<ProductDoVerifyArgs>(new ProductDoVerifyArgs { Work = item, Product = product });
                        item.Complete(ItemStatus.CompletedWithQuery);
                    }
                    else
                    {
                        Dictionary<int, HashResultArgs> dictionary = hashDict[PathName][PageNo];
                        try
                        {
                            string str;
                            // For example, two expected entries but only one hash entry fail here,
                            // before any file is deleted.
                            if (dictionary.Count != Pageinfo.Count)
                            {
                                str = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                                oper.Report("DotVerify", str, 2);
                                throw new ApplicationException();
                            }
                            // Taken once because matched keys are removed inside the loop; keys
                            // must run from 1 to count, otherwise the indexer throws into the
                            // catch.
                            int count = dictionary.Count;
                            for (int key = 1; key <= count; key++)
                            {
                                if (!this.MatchColors(dictionary[key].Colors, Pageinfo[key].GetColorMD5s().Keys))
                                {
                                    str = string.Format(Resource.VerifyCode_NotIntegrated, PathName, PageNo);
                                    oper.Report("DotVerify", str, 2);
                                    throw new ApplicationException();
                                }
                                bool codePresent = true;
                                bool codeMatches = true;
                                for (int colorIndex = 0; colorIndex < dictionary[key].Colors.Count; colorIndex++)
                                {
                                    byte[] buffer = dictionary[key].HashVals[colorIndex];
                                    // Hash bytes become hex text that is compared ordinally, so
                                    // case matters, with the MD5 expected for that color.
                                    string hex = InfoHexConvert.ConvertHash2Hex(buffer);
                                    string pageMD5 = Pageinfo[key].GetColorMD5(dictionary[key].Colors[colorIndex]);
                                    if (string.IsNullOrEmpty(pageMD5))
                                    {
                                        codePresent = false;
                                        str = string.Format(Resource.VerifyCode_Lost, PathName, PageNo, key);
                                        oper.Report("DotVerify", str, 2);
                                        throw new ApplicationException();
                                    }
                                    if (!string.Equals(pageMD5, hex))
                                    {
                                        codeMatches = false;
                                        str = string.Format(Resource.VerifyCode_NotMatch, PathName, PageNo, key);
                                        oper.Report("DotVerify", str, 2);
                                        throw new ApplicationException();
                                    }
                                }
                                // A fully matched entry's dot images and their _Pre.jpg previews,
                                // e.g. p1.tif and p1_Pre.jpg, are deleted. The entry is then
                                // removed from result, the hash store and the page info, and page
                                // and path levels are pruned once empty, so the shared state keeps
                                // only unverified entries.
                                if (codePresent && codeMatches)
                                {
                                    ITiffPage tiffPage = result[key];
                                    foreach (string color in tiffPage.Colors)
                                    {
                                        string dotFile = tiffPage[color].PathName;
                                        File.Delete(dotFile);
                                        dotFile = dotFile.Substring(0, dotFile.LastIndexOf('.')) + "_Pre.jpg";
                                        File.Delete(dotFile);
                                    }
                                    result.Remove(key);
                                    dictionary.Remove(key);
                                    if (dictionary.Count == 0)
                                    {
                                        hashDict[PathName].Remove(PageNo);
                                    }
                                    if (hashDict[PathName].Count == 0)
                                    {
                                        hashDict.Remove(PathName);
                                    }
                                    allinfo[PathName].GetPageInfo(PageNo).Remove(key);
                                    if (allinfo[PathName].GetPageInfo(PageNo).Count == 0)
                                    {
                                        allinfo[PathName].DeletPage(PageNo);
                                    }
                                    str = string.Format(Resource.VerifyCode_Match, PathName, PageNo, key);
                                    oper.Report("DotVerify", str, 3);
                                }
                            }
                        }
                        catch
                        {
                            // Each failure above reports its own message before throwing, so this
                            // only marks the path failed, raises the product and completes the
                            // item with a query; entries matched earlier stay removed.
                            resInfo[PathName] = false;
                            base.Host.Signal.Raise<ProductDoVerifyArgs>(new ProductDoVerifyArgs { Work = item, Product = product });
                            item.Complete(ItemStatus.CompletedWithQuery);
                            return;
                        }
                        base.Host.Signal.Raise<ProductDoVerifyArgs>(new ProductDoVerifyArgs { Work = item, Product = product });
                    }
                });
                // One child per expected entry, its index holding the 1-based page and the entry
                // key that is later matched against collected pages and hashes.
                IEnumerable<DividedWorkV> source = from inx in Pageinfo select DividedWorkV.Activate(avatar, new RIPDictIndex { PageIndex = PageNo, ParamIndex = inx.Key }, avatar.Origin);
                return new DividedInputListV(avatar, source.ToArray<DividedWorkV>());
            }
            return null;
        }

        /// <summary>
        /// Sorts both lists and compares them element by element, so order is ignored but
        /// duplicates count: {K, C} matches {C, K}, while {C, C} does not match {C}.
        /// </summary>
        private bool MatchColors(IEnumerable<string> src, IEnumerable<string> des)
        {
            return (from o in src
                orderby o
                select o).SequenceEqual(from o in des
                orderby o
                select o);
        }
    }
}
