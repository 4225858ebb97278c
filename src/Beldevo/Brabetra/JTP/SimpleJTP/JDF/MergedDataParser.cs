/*
 * Turns a JDF job into MergedData groups, one per output PDF. Parse reads the merge rule and the
 * split setting from SeparationControlParams. It then collects placed page and mark elements from
 * the in_Page and in_Mark run lists and dispatches to one of four builders. The builders read
 * surfaces from the Layout and resolve each placed object through GetMergeFace and ReadPlaceObj.
 * The two size-limited builders keep running byte totals in lambda closures and start a new group
 * when a total passes the limit. All results are lazy LINQ sequences, so the XML is only walked
 * when a caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Xml.XPath;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    public class MergedDataParser
    {  
        public IEnumerable<MergedData> Parse(OperItem oper)
        {
            var scp = oper.Root.SelectSingleNode(".//SeparationControlParams") as XmlElement;
            string perSig = scp.GetAttribute("FZ_SigNumMerge");
            MergeType mergeType = GetMergeType(scp.GetAttribute("FZ_MergeRule").ToLower(), perSig);
            // The default limit is 10 GiB. With FZ_SplitPDF set, the limit is 2 GiB minus 5 MiB,
            // which is 2147483648 - 5242880 = 2142240768 bytes.
            const long limitsize = 10L << 30;
            const long splitlimitsize = 2L << 30;
            long limit = scp.JDFBool("FZ_SplitPDF") ? splitlimitsize - (5L << 20) : limitsize;

            var doc = oper.Jdf.DocumentElement;
            var run = doc.SelectSingleNode(".//RunList[@ID='in_Page']");
            var places = run.SelectNodes(".//LayoutElement");

            run = doc.SelectSingleNode(".//RunList[@ID='in_Mark']");
            XmlNodeList markPlaces = null;
            if (run != null) markPlaces = run.SelectNodes(".//LayoutElement");

            var layout = doc.SelectSingleNode(".//Layout[@ID='in_Layout']");
            // Only page merging works without a Layout. The other modes report a level-2 message
            // when the Layout is missing and then continue.
            if (mergeType != MergeType.SinglePDFToMultiPDF)
            {
                if (layout == null)
                    oper.Oper.ReportOpInfo("processor", Resource.MergeSheet_Err, 2);
            }
            IEnumerable<MergedData> v;
            switch (mergeType)
            {
                case MergeType.SinglePDFToMultiPDF:
                    v = GetMergePage(oper, limit);
                    break;
                case MergeType.SheetToMultiPDF:
                    v = GetMergeSig(layout, places, markPlaces, limit);
                    break;
                case MergeType.SheetToMultiPDFPerSig:
                    v = GetPerSig(layout, places, markPlaces);
                    break;
                case MergeType.SheetToSinglePDF:
                    v = GetPerFace(layout, places, markPlaces);
                    break;
                default:
                    Debug.Assert(false);
                    v = new MergedData[0];
                    break;
            }
            return v;
        }

        /// <summary>
        /// The caller lowercases the rule first. Any unrecognised rule, including an empty one,
        /// falls back to page merging. "msheet" becomes per-signature output only when
        /// FZ_SigNumMerge is exactly "1".
        /// </summary>
        public static MergeType GetMergeType(string strMergeType, string strPerSig)
        {
            MergeType mergetype = MergeType.SinglePDFToMultiPDF;
            switch (strMergeType)
            {
                case "page":
                    mergetype = MergeType.SinglePDFToMultiPDF;
                    break;
                case "ssheet":
                    mergetype = MergeType.SheetToSinglePDF;
                    break;
                case "msheet":
                    mergetype = MergeType.SheetToMultiPDF;
                    if (strPerSig == "1") mergetype = MergeType.SheetToMultiPDFPerSig;
                    break;
            }
            return mergetype;
        }

        /// <summary>
        /// Page merging applies only to jobs without a Layout. If a Layout exists, it reports a
        /// level-2 error and returns null rather than an empty sequence.
        /// </summary>
        private IEnumerable<MergedData> GetMergePage(OperItem oper, long limit)
        {
            var doc = oper.Jdf;
            var layout = doc.SelectSingleNode(".//Layout[@ID='in_Layout']");
            if (layout != null)
            {
                
                oper.Oper.ReportOpInfo("processor", Resource.MergeFace_Err, 2);

                return null;
            }
            var run = doc.SelectNodes(".//RunList[@ID='in_Page']//FileSpec");
            long size = 0;
            int inx = 0;
            int res = 0;
            List <string> files = new List<string>(4);

            // The closure keeps four counters shared across all pages: size, inx, files and res.
            // res gives each FileSpec a running Ord in document order. A file's length is added
            // only the first time its path is seen within the current group. An empty path adds
            // nothing but is still recorded.
            var pages = run.Cast<XmlElement>().Select(e =>
            {
                var page = new MergePage
                {
                    PageNumber = ((XmlElement)(e.ParentNode)).JDFInt("FZ_PageNo"),
                    PathName = e.GetAttribute("FileName"),
                    Ord = res++,
                    IsSep = false
                };

                var scp = ((XmlElement)(e.ParentNode)).SelectSingleNode("SeparationSpec");
                if (scp != null)
                    page.IsSep = true;

                if (!files.Contains(page.PathName))
                {
                    if (!string.IsNullOrEmpty(page.PathName))
                        size += new FileInfo(page.PathName).Length;
                    files.Add(page.PathName);
                }
                // The page that pushes the total over the limit already receives the incremented
                // index, so it opens the next group. Because size is reset to 0, its own file
                // length is not counted there. For example, with a limit of 2142240768, files of
                // 1.5 GB and 1 GB give groups {page 1} and {page 2}.
                if (size > limit)
                {
                    inx++;
                    size = 0;
                    files.Clear();
                }
                return new PageIn { index = inx, page = page };
            });


            // Grouping preserves the order of first appearance, so groups come out as 0, 1, 2 and
            // so on. ResIndex holds the Ord values of each group's pages.
            return from e in pages
                   group e.page by e.index into g
                   select new MergedData
                   {
                       Pages = g.ToArray(),
                       ResIndex = (from p in g.Distinct() select p.Ord).ToArray()
                       , nMergeType = 0
                   };

        }

        /// <summary>
        /// Works like page merging but at signature level. Faces receive ResIndex values from a
        /// running counter across the whole document. File lengths are summed per face, counting
        /// each path once per group.
        /// </summary>
        private IEnumerable<MergedData> GetMergeSig(XmlNode runNode, XmlNodeList pages, XmlNodeList marks, long limit)
        {
            long size = 0;
            int inx = 0;
            int resInx = 0;
            var files = new List<string>(4);
            var sigs = runNode.SelectNodes(".//Signature").Cast<XmlElement>().Select(e =>
            {
                var sig = new MergeSig
                {
                    SigName = e.GetAttribute("Name"),
                    Faces = e.SelectNodes(".//Sheet/Surface").Cast<XmlElement>().Select(f =>
                    {
                        var face = GetMergeFace(f, pages, marks);
                        face.ResIndex = resInx++;
                        // The ToArray below forces every face to be built inside the signature
                        // initializer. As a result, size already includes the whole signature when
                        // it is checked after the initializer.
                        size += face.Pages.Distinct().Sum(p =>
                        {
                            if (!files.Contains(p.PathName))
                            {
                                files.Add(p.PathName);
                                if (!string.IsNullOrEmpty(p.PathName))
                                    return new FileInfo(p.PathName).Length;
                            }
                            return 0L;
                        });
                        return face;
                    }).ToArray()
                };
                // As with pages, the signature that crosses the limit is tagged with the new index
                // and starts the next output.
                if (size > limit)
                {
                    inx++;
                    size = 0;
                    files.Clear();
                }
                return new PageSig { index = inx, sig = sig };
            });

            // Each output lists its signatures in order. ResIndex flattens their faces' ResIndex
            // values in the same order.
            return sigs.GroupBy(s => s.index, s => s.sig, (i, sis) => 
                new MergedData
                {
                    Sigs = sis.ToArray(),
                    ResIndex = sis.SelectMany(s => s.Faces.Select(face => face.ResIndex)).ToArray()
                    , nMergeType = 1
                });
        }

        /// <summary>
        /// Builds one output per signature, with no size limit. resInx keeps counting across
        /// signatures, so a second signature with two faces after a first with three gets result
        /// indexes 3 and 4.
        /// </summary>
        private IEnumerable<MergedData> GetPerSig(XmlNode runNode, XmlNodeList pages, XmlNodeList marks)
        {
            int resInx = 0;
            var data = runNode.SelectNodes(".//Signature").Cast<XmlElement>()
                            .Select(e =>
                            {
                                var merged = new MergedData();
                                var sig = new MergeSig
                                {
                                    SigName = e.GetAttribute("Name"),
                                    Faces = e.SelectNodes(".//Sheet/Surface").Cast<XmlElement>().Select((f, index) =>
                                        {
                                            merged.AddRes(resInx++);
                                            return GetMergeFace(f, pages, marks);
                                        })
                                        .ToArray()
                                };
                                merged.AddSig(sig);
                                merged.nMergeType = 2;
                                return merged;
                            });

            return data;

        }

        /// <summary>
        /// Builds one output per surface found anywhere under a Signature and Sheet. The result
        /// index is the surface's position in that document-wide list.
        /// </summary>
        private IEnumerable<MergedData> GetPerFace(XmlNode runNode, XmlNodeList pages, XmlNodeList marks)
        {
            var data = runNode.SelectNodes(".//Signature//Sheet//Surface").Cast<XmlElement>()
                            .Select((e, index) =>
                            {
                                var merged = new MergedData();
                                merged.AddFace(GetMergeFace(e, pages, marks));
                                merged.AddRes(index);
                                merged.nMergeType = 3;
                                return merged;
                            });
            return data;
        }

        /// <summary>
        /// ResID must be an integer string. A missing attribute yields an empty string, which
        /// Convert.ToInt32 rejects with a FormatException.
        /// </summary>
        private static MergeFace GetMergeFace(XmlElement face, XmlNodeList pages, XmlNodeList marks)
        {
            var mergeface = new MergeFace
            {
                FaceName  = face.GetAttribute("Name"),
                SideName = face.GetAttribute("Side"),
                ResID  = Convert.ToInt32(face.GetAttribute("ResID")),
                BBox= face.JDFFloatArray("SurfaceContentsBox"),
            };
            var docPages = face.SelectNodes(".//ContentObject");
            var markMen = face.SelectNodes(".//MarkObject");
            // Content objects are resolved against the page list and come first. Mark objects are
            // resolved against the mark list and come after them. Null results for placements
            // without a file are dropped.
            mergeface.Pages = docPages.Cast<XmlElement>().
                Select(e => ReadPlaceObj(e, pages, true)).Concat
                (markMen.Cast<XmlElement>().
                Select(e => ReadPlaceObj(e, marks, false))).Where(e => e != null).ToArray();
            return mergeface;
        }

        private static MergePage ReadPlaceObj(XmlElement obj, XmlNodeList elements, bool isDoc)
        {
            var page = new MergePage();
            page.IsDoc = isDoc;

            page.ClipBox = obj.JDFFloatArray("ClipBox");
            page.CTM = obj.JDFFloatArray("CTM");
            page.Ord = obj.JDFInt("Ord");

            // Ord is a position in the given LayoutElement list, not an ID lookup.
            var node = (XmlElement)elements[page.Ord];
            
            page.BBox = obj.JDFFloatArray("ClipPath");
            page.PageNumber = node.JDFInt("FZ_PageNo");

            var fspec = (XmlElement)node.SelectSingleNode("FileSpec");
            page.PathName = fspec.GetAttribute("FileName");

            // Placements whose FileSpec has an empty FileName are skipped by returning null.
            if (page.PathName.Length == 0) return null;

            // Only marks stored outside a "Marks" folder keep bLockOrg at 1. Document pages and
            // marks inside a "Marks" folder get 0.
            page.bLockOrg = 1;
            if (isDoc||IsImpCustomMark(page.PathName)) page.bLockOrg = 0;

            page.IsSep = false;
            var sep = node.SelectSingleNode("SeparationSpec");
            if(sep != null)
            {
                page.IsSep = true;
            }
            return page;
        }
        //点标对象中文件路径中父级目录是否是“Marks”（大小写无关）
        public static bool IsImpCustomMark(string markpath)
        {

            // Only backslash separators are considered. For example, "D:\res\Marks\crop.pdf" gives
            // the directory "D:\res\Marks", whose last segment "Marks" matches.
            string dir = Path.GetDirectoryName(markpath);

            string parenDir = dir.Substring(dir.LastIndexOf('\\') + 1);

            //和Marks文件夹相比较忽略大小写
            return (String.Compare(parenDir, "Marks", true) == 0);
        }

        /// <summary>
        /// Pairs an item with its output group number so the LINQ grouping can split the results.
        /// </summary>
        private struct PageIn
        {
            public int index;
            public MergePage page;
        }

        private struct PageSig
        {
            public int index;
            public MergeSig sig;
        }
    }
}
