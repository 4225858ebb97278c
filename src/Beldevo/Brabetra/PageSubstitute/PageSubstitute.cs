/*
 * Replaces stored pages with other stored pages, given two lists of numeric ids that are paired by
 * position. Process loads the old pages and splits them by ResType. For ResType 2, MergePage
 * copies the new page's file over the old page's file. For any other ResType, MergePages rebuilds
 * the old page's PDF, taking just that page from the new page's file. After each file swap, both
 * pages' info is re-flagged and saved, and the thumbnails are copied. Both helpers write a ".new"
 * file beside the destination, then delete the destination and move the new file into place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;
using System.IO;
using Beldevo.PDF;
using System.Runtime.InteropServices;
using Beldevo.Interop;
using Beldevo.Collections;

namespace Beldevo.Brabetra.PageSubstitute
{
	public class PageSubstituteService
	{
        /// <summary>
        /// Wraps a PageFile so it can key a dictionary; with no Equals override shown, lookups
        /// match by reference, so only the wrapper instance itself finds its value.
        /// </summary>
        public class OldPageStruct
        {
            public PageFile pageFile;
            public OldPageStruct(PageFile pageFile_2)
            {
                pageFile = pageFile_2;
            }
        }

        /// <summary>
        /// Old id i is replaced by new id i, so the new list must have an entry for every loaded
        /// old page or the indexing below throws.
        /// </summary>
        public void Process(string[] strOldPagesList,string [] strNewPagesList)
        {
            // An empty list on either side returns before any database work.
            if (strOldPagesList.Length == 0 || strNewPagesList.Length == 0)
                return;
            // Select is lazy; each id is parsed by int.Parse when enumerated, and a non-numeric id
            // throws FormatException.
            var fromOldPages = strOldPagesList.Select(o => int.Parse(o));
            var fromNewPages = strNewPagesList.Select(o=>int.Parse(o));
            using (DBContext db = DBContext.Default())
            {
                 List<PageFile> allOldPages = db.Load(fromOldPages).Cast<PageFile>().ToList();
                 List<int> allNewPages = fromNewPages.ToList();

                 List<PageFile> onePagePages = new List<PageFile>();
                 List<int> onePagePageNos = new List<int>();
                 List<PageFile> moreThanOnePagePages = new List<PageFile>();
                 List<int> moreThanOnePagePageNos = new List<int>();
                 
                 // Both partitions keep each old page and its new id at the same index in their
                 // paired lists.
                 for (int i = 0; i < allOldPages.Count; i++)
                 {
                    if (allOldPages[i].ResType == 2)
                    {
                        onePagePages.Add(allOldPages[i]);
                        onePagePageNos.Add(allNewPages[i]);
                    }
                    else
                    {
                        moreThanOnePagePages.Add(allOldPages[i]);
                        moreThanOnePagePageNos.Add(allNewPages[i]);
                    }
                 }

                 if (onePagePages.Count > 0)
                 {
                     for (int i = 0; i < onePagePages.Count; i++)
                     {
                        PageFile offset_PageFile = onePagePages[i];
                        PageFile new_PageFile = (PageFile)db.Load(onePagePageNos[i]);
                        // The old page's path is the destination, so the old file's bytes become a
                        // copy of the new page's file.
                        MergePage(db, offset_PageFile.PathName, new_PageFile.PathName);
                        // The old page takes the new page's info but keeps its own recorded file
                        // size, is flagged Replaced, and records the new file name under
                        // ReplacedByName.
                        PagePDFInfo offsetInfo = new_PageFile.CopyInfo();
                        offsetInfo.FileSize = offset_PageFile.CopyInfo().FileSize;
                        offsetInfo.TypeInfo.Flags |= PageFlags.Replaced;
                        offsetInfo.ExtInfos.Add(ExtInfoKey.ReplacedByName.ToString(),new_PageFile.FileName);
                        onePagePages[i].SetInfo(offsetInfo);

                        PagePDFInfo newPDFInfo = new_PageFile.CopyInfo();
                        // The new page keeps its own info and only gains the ReplaceOrigin flag.
                        newPDFInfo.TypeInfo.Flags |= PageFlags.ReplaceOrigin;
                        new_PageFile.SetInfo(newPDFInfo);
                        // Changes are submitted per pair, so earlier pairs stay saved if a later
                        // pair throws.
                        db.SubmitChanges();
                        //处理缩略图
                        string oldThumb = new_PageFile.Thumbnail();
                        // The thumbnail path is cut at its last '_' and "_Tmb.jpg" is appended,
                        // e.g. "p3_120.jpg" gives "p3_Tmb.jpg"; a path without '_' makes Substring
                        // throw.
                        oldThumb = oldThumb.Substring(0, new_PageFile.Thumbnail().LastIndexOf('_')) + "_Tmb.jpg";
                        string newThumb = onePagePages[i].Thumbnail();
                        newThumb = newThumb.Substring(0, onePagePages[i].Thumbnail().LastIndexOf('_')) + "_Tmb.jpg";
                        // Only when both _Tmb files exist are the new page's thumbnail and _Tmb
                        // file copied over the old page's, with overwrite.
                        if (File.Exists(oldThumb) && File.Exists(newThumb))
                        {
                            File.Copy(new_PageFile.Thumbnail(), onePagePages[i].Thumbnail(), true);
                            File.Copy(oldThumb, newThumb, true);
                        }


                     }
                 }


                 if (moreThanOnePagePages.Count > 0)
                 {
                     // MergePages fetches the i-th wrapper by position with ElementAt, so the key
                     // order must match the order of this loop.
                     Dictionary<OldPageStruct, int> dicAllPages = new Dictionary<OldPageStruct, int>();
                     for (int i = 0; i < moreThanOnePagePages.Count; i++)
                     {
                         dicAllPages[new OldPageStruct(moreThanOnePagePages[i])] = moreThanOnePagePageNos[i];
                     }
                     // All PDF rebuilds finish before any info is updated; when two old pages
                     // share a PDF, each later call reopens the already rebuilt file, so earlier
                     // replacements carry over.
                     for (int i = 0; i < moreThanOnePagePages.Count; i++)
                     {
                         MergePages(db, moreThanOnePagePages[i].PDFFile.PathName, dicAllPages, i);
                     }
                     for (int i = 0; i < moreThanOnePagePages.Count; i++)
                     {
                         // Same info and thumbnail update as for the ResType 2 pages above.
                         PageFile new_PageFile = (PageFile)db.Load(moreThanOnePagePageNos[i]);
                         PagePDFInfo offsetInfo = new_PageFile.CopyInfo();
                         offsetInfo.FileSize = moreThanOnePagePages[i].CopyInfo().FileSize;
                         offsetInfo.TypeInfo.Flags |= PageFlags.Replaced;
                         offsetInfo.ExtInfos.Add(ExtInfoKey.ReplacedByName.ToString(), new_PageFile.FileName);
                         moreThanOnePagePages[i].SetInfo(offsetInfo);

                         PagePDFInfo newPDFInfo = new_PageFile.CopyInfo();
                         newPDFInfo.TypeInfo.Flags |= PageFlags.ReplaceOrigin;
                         new_PageFile.SetInfo(newPDFInfo);
                         db.SubmitChanges();
                         //处理缩略图
                         string oldThumb = new_PageFile.Thumbnail();
                         oldThumb = oldThumb.Substring(0, new_PageFile.Thumbnail().LastIndexOf('_')) + "_Tmb.jpg";
                         string newThumb = moreThanOnePagePages[i].Thumbnail();
                         newThumb = newThumb.Substring(0, moreThanOnePagePages[i].Thumbnail().LastIndexOf('_')) + "_Tmb.jpg";
                         if (File.Exists(oldThumb) && File.Exists(newThumb))
                         {
                             File.Copy(new_PageFile.Thumbnail(), moreThanOnePagePages[i].Thumbnail(), true);
                             File.Copy(oldThumb, newThumb, true);
                         }

                     }
                 }
            }
        }

        /// <summary>
        /// The db argument is unused; the copy is made to ".new" first, and the destination is
        /// deleted and replaced only after the copy succeeds.
        /// </summary>
        private void MergePage(DBContext db,string strDestName,string strSrcName)
        {
            File.Copy(strSrcName,strDestName+".new",true);
            File.Delete(strDestName);
            File.Move(strDestName + ".new",strDestName);
        }

        private void MergePages(DBContext db,string strDestName, Dictionary<OldPageStruct,int> map, int index)
        {
            using (var sh = ExtPoint.Services.Find<ISharedComHost>())
            {
                var host = sh.Host;
                var ppdfmerge = (IPDFMerging)host.HostCOM<PDFMergingClass>();
                var docobj = (IDoPageInfo)host.HostCOM<DoPageInfoClass>();
                // The destination is opened only to count its pages, after the cryptor from
                // IPDFOpen is applied to the merger; the finally block closes it even if counting
                // throws.
                docobj.Open(strDestName);
                int nhPages;
                try
                {
                    var svc = ExtPoint.Services.Find<IPDFOpen>();
                    var crytor = svc.Cryptor(host,docobj);
                    crytor(ppdfmerge);
                    nhPages = (int)docobj.GetTotalPages();
                }
                finally
                {
                    docobj.Close();
                }

                //合并
                
                ppdfmerge.Create(strDestName + ".new");
                var pageItem = map.Keys.ElementAt(index);
                try
                {
                    for (int i = 0; i < nhPages; i ++)
                    {
                        int nPageNo;
                        string strDesName = string.Empty;
                        int nDestPageNo = 0;
                        // PageNo is compared as 1-based. E.g. with 5 pages and PageNo 3, output
                        // pages 1, 2, 4 and 5 come from the original, and page 3 comes from the
                        // replacement file at that file's own PageNo.
                        if (pageItem.pageFile.PageNo == (i+1))
                        {
                            if (map.TryGetValue(pageItem, out nPageNo))
                            {
                                PageFile destPage = (PageFile)db.Load(nPageNo);
                                strDesName = destPage.PathName;
                                nDestPageNo = destPage.PageNo;
                            }
                        }
                        else
                        {
                            strDesName = strDestName;
                            nDestPageNo = i + 1;
                        }
                        var mPage = ppdfmerge.AppendPage2(strDesName, nDestPageNo);
                        ppdfmerge.FinishAppend(ref mPage);
                    }
                }
                finally
                {
                    // The merger is closed even if an append throws, but then the swap below does
                    // not run and the original file is left in place.
                    ppdfmerge.Close();
                }

                //替换
                File.Delete(strDestName);
                File.Move(strDestName + ".new", strDestName);
            }
        }
    }

}
