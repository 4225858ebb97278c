/*
 * Turns every Surface element of a JDF layout into a Surface resource in the database, with its
 * content and mark placements resolved to PageFile resources. ReadSurfaceInfo is a lazy iterator.
 * For each surface it renames the preview image on disk to a Front/Back name and builds a label
 * with GenDisplayName from the first real input file found by GetFristFileName. It then reads
 * content and mark placements through ReadPlaceObject, passing each kind its own page lookup.
 * Before marks are read, CopyTemplateMarks copies mark PDFs into the job's Surfaces folder and
 * rewrites the FileSpec FileName attributes in the mark layout elements.
 */
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Jdf;
using System;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Brabetra.JTP;
using System.IO;
using Beldevo.Brabetra.Process;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra;
using System.Globalization;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    public static class SurfaceHelper
    {
        /// <summary>
        /// A page with this resource type counts as an already generated mark, so CopyTemplateMarks
        /// leaves its file where it is.
        /// </summary>
        private const byte GeneratedMarkResType = 161;

        /// <summary>
        /// Returns the first run of consecutive digits as an int, or -1 when there is no digit;
        /// e.g. "Sheet12a3" gives 12. A digit run too long for int makes int.Parse throw.
        /// </summary>
        public static int ParseNumber(this string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsDigit(str[i]))
                {
                    int j = i;
                    while (j < str.Length && char.IsDigit(str[j]))
                        j++;
                    return int.Parse(str.Substring(i, j - i));
                }
            }
            return -1;
        }
        /// <summary>
        /// Fills placeholders in the format, using a default format when it is null or empty; e.g.
        /// nodeID 7, sigNo 1, sheetNo 2, side "Front" gives "7_Sig1_Sheet2_Front". &lt;SideNo&gt;
        /// becomes 0 for front and 1 for back.
        /// </summary>
        private static string GenDisplayName(string format, string fileName, string jobName, int nodeID, int sigNo, int sheetNo, string side, bool isBack)
        {
            string name = format;
            if (string.IsNullOrEmpty(name))
            {
                name = "<NodeID>_Sig<SigNo>_Sheet<SheetNo>_<SideName>";
            }
            name = name.Replace("<NodeID>", nodeID.ToString());
            name = name.Replace("<SigNo>", sigNo.ToString());
            name = name.Replace("<SheetNo>", sheetNo.ToString());
            name = name.Replace("<SideName>", side);
            name = name.Replace("<SideNo>", Convert.ToInt32(isBack).ToString());
            name = name.Replace("<JobName>", jobName);
            name = name.Replace("<FileName>", fileName);
            // Leading underscores are stripped, e.g. when a format starts with "<JobName>_" and
            // the job name is empty.
            while (name.StartsWith("_"))
                name = name.Substring(1);
            return name;
        }

        /// <summary>
        /// Looks at the folder that directly holds the file and matches "surfaces" or "imposetpl"
        /// case-insensitively; e.g. "C:\Job\Surfaces\m.pdf" yields "Surfaces". A name without a
        /// backslash makes Substring throw.
        /// </summary>
        private static bool IsProcessMark(string name)
        {
            string str = name.Substring(0, name.LastIndexOf('\\'));
            str = str.Substring(str.LastIndexOf('\\') + 1);
            return str.ToLower() == "surfaces" || str.ToLower() == "imposetpl";
        }

        private static PageFile CreateProcessMark(string name, XmlElement e, XmlElement layElem, DBContext ctx)
        {
            PageFile page = ctx.LoadOrCreate<PageFile>(ResType.JDFCorpID, name);
            // A page that comes back with another resource type is returned as it is, without new
            // info.
            if (page.ResType != ResType.JDFCorpID)
                return page;

            XmlNodeList sepList = layElem.SelectNodes("SeparationSpec");
            IEnumerable<string> sepColors = sepList.OfType<XmlElement>().Select(o => o.GetAttribute("SeparationName"));
            // The file size is read from disk at the page's path, the BBox comes from the
            // space-separated ClipPath, and the colours come from the SeparationName of each
            // SeparationSpec child.
            PagePDFInfo info = new PagePDFInfo
            {
                FileSize = (int)new FileInfo(page.PathName).Length,
                BBox = layElem.JDFFloatArray("ClipPath", new char[] { ' ' }),
                SepColor = sepColors.ToArray(),
                Spots = new Dictionary<string, float[]>()
            };
            page.SetInfo(info);
            return page;
        }

        private static void ReadPlaceObject(PlaceObj p, XmlElement e, XmlNodeList Runlist, Func<string, XmlElement, XmlElement, PageFile> pageGenerator)
        {
            // Ord is a zero-based index into the run list, so a missing or non-numeric Ord throws
            // here.
            int ord = int.Parse(e.GetAttribute("Ord"));
            XmlElement runElem = (XmlElement)Runlist[ord];

            XmlElement contResElem = (XmlElement)runElem.FirstChild;
            // The run element's first child supplies the file name, and FZ_PageNo defaults to page
            // 1.
            string pgName = PageFile.BuildName(contResElem.GetAttribute("FileName"), runElem.JDFInt("FZ_PageNo", 1));
            // The caller's generator decides whether the page is only loaded or also created.
            PageFile pg = pageGenerator(pgName, e, runElem);

            p.CTM = e.GetAttribute("CTM");
            p.ClipBox = e.GetAttribute("ClipBox");

            p.ResID = pg.ID;

            p.Page = pg;
        }

        /// <summary>
        /// Runs lazily, so the database writes and file moves happen only as the caller enumerates,
        /// one surface at a time.
        /// </summary>
        public static IEnumerable<IResource> ReadSurfaceInfo(JdfXML jdf, DBContext ctx, int nodeID, string NameFormat, Process.OperResult op, bool bProofLine, bool bReplate)
        {
            XmlNodeList surfList = jdf.OutputLayout.GetElementsByTagName("Surface");
            string jobID = jdf.Root.GetAttribute("JobID");
            int resNodeID = nodeID;
            PageFile.Blank(ctx);
            // The nodeID argument is a record ID that is swapped for that node's NodeID; resNodeID
            // keeps the record ID for the surface name. Single throws unless exactly one node
            // matches.
            nodeID = ctx.Nodes().Where(o => o.ID == nodeID).Select(o => o.NodeID).Single();
            foreach (XmlNode item in surfList)
            {
                XmlElement sf = item as XmlElement;
                string signature = ((XmlElement)sf.ParentNode.ParentNode).GetAttribute("Name");
                string sheet = ((XmlElement)sf.ParentNode).GetAttribute("Name");
                string side = sf.GetAttribute("Side");
                int sigNo = signature.ParseNumber();
                int sheetNo = sheet.ParseNumber();
                bool bBack;
                // Any side other than "Back" or its Chinese equivalent counts as front.
                bBack = side == "Back" || side == "背面";

                const string FNFormat = "{0}_Signature{1}_Sheet{2}_{3}_Pre.jpg";
                string orgFN = string.Format(FNFormat, nodeID, sigNo, sheetNo, side);
                string expectFN = string.Format(FNFormat, nodeID, sigNo, sheetNo, bBack ? "Back" : "Front");
                // The preview image is renamed only when the side label differs from Front/Back
                // beyond case; e.g. side "背面", nodeID 5, sig 1, sheet 2 moves
                // "5_Signature1_Sheet2_背面_Pre.jpg" to "5_Signature1_Sheet2_Back_Pre.jpg".
                if (0 != string.Compare(orgFN, expectFN, true))
                {
                    string jobDir = ExtPoint.Services.Find<ISystemPath>().JobPath(op.JobID);
                    string surfDir = Path.Combine(jobDir, "Surfaces");
                    orgFN = Path.Combine(surfDir, orgFN);
                    expectFN = Path.Combine(surfDir, expectFN);

                    try
                    {
                        if (File.Exists(orgFN))
                        {
                            // The old target is deleted first because File.Move throws when the
                            // destination exists; any IO error is ignored.
                            File.Delete(expectFN);
                            File.Move(orgFN, expectFN);
                        }
                    }
                    catch
                    { }
                }
                string name = Surface.BuildName(resNodeID, nodeID, sigNo, sheetNo, bBack);
                var surface = ctx.LoadOrCreate<Surface>(ResType.Sheet, name);
                string fileName = GenDisplayName(NameFormat, GetFristFileName(jdf, ctx), jobID, nodeID, sigNo, sheetNo, side, bBack);
                // An empty label falls back to the surface's stored name.
                if (fileName.Length == 0)
                {
                    fileName = surface.Name;
                }
                surface.Label = fileName;
                //获取页面插入点及使用的PDF文件名
                var contentList = sf.SelectNodes("ContentObject");
                var markList = sf.SelectNodes("MarkObject");
                var objs = new List<PlaceObj>(contentList.Count + markList.Count);
                XmlNodeList runList = jdf.InputDoc.GetElementsByTagName("LayoutElement");
                XmlNodeList markRunList = jdf.OutputMark.GetElementsByTagName("LayoutElement");
                foreach (XmlElement item2 in contentList)
                {
                    var obj = surface.NewContent();
                    ReadPlaceObject(obj, item2, runList,
                        (pg, e, le) => { return ctx.LoadByName<PageFile>(pg); });
                    // Blank content pages are dropped, while marks below are always kept.
                    if (!obj.Page.IsBlank())
                        objs.Add(obj);
                }

                // Runs once per surface. Files already copied into the Surfaces folder are skipped
                // on later calls, so each source is copied only once.
                CopyTemplateMarks(markRunList, op);

                foreach (XmlElement item3 in markList)
                {
                    var mark = surface.NewMark();
                    ReadPlaceObject(mark, item3, markRunList,
                        (pg, e, le) =>
                        {
                            // In replate mode every mark is treated as a process mark.
                            if (bReplate || IsProcessMark(pg))
                            {
                                PageFile page = CreateProcessMark(pg, e, le, ctx);
                                // Newly created mark pages get the job ID and are saved at once.
                                if (page.IsCreated())
                                {
                                    page.SetJobID(op.JobID);
                                    ctx.SubmitChanges();
                                }
                                return page;
                            }
                            return ctx.LoadByName<PageFile>(pg);
                        });
                    objs.Add(mark);
                }

                SurfaceInfo info = new SurfaceInfo
                {
                    BBox = sf.GetAttribute("SurfaceContentsBox"),
                    DisplayName = fileName,
                    EnableProofLine = bProofLine,
                    IsBack = bBack,
                    SheetNo = sheetNo,
                    SigNo = sigNo,
                    Objs = objs.ToArray()
                };
                surface.SetInfo(info);
                yield return surface;
            }
        }
        private static int BlankPageID()
        {
            // Opens its own default context, separate from the caller's.
            using (var ctx = DBContext.Default())
            {
                return PageFile.Blank(ctx).ID;
            }
        }

        /// <summary>
        /// Takes the ResID of the first LayoutElement under Run/RunSeparation that is not the blank
        /// page and follows source stamps back to the earliest source. It returns that resource's
        /// file name without extension, or "Blank" when only blank pages are present.
        /// </summary>
        static string GetFristFileName(Beldevo.Brabetra.Jdf.JdfXML jdf, DBContext ctx)
        {
            var list = jdf.InputDoc.SelectNodes("Run/RunSeparation/LayoutElement");
            int oid = BlankPageID();
            int src = oid;
            foreach (XmlElement item in list)
            {
                if (!item.HasAttribute("ResID") || int.Parse(item.GetAttribute("ResID")) == oid)
                    continue;
                src = int.Parse(item.GetAttribute("ResID"));
                break;
            }
            if (src != oid)
            {
                while (true)
                {
                    var pgSrc = ctx.ResourceSrcStamp(src);
                    int newsrc = pgSrc.FirstOrDefault().Source;
                    // The chain ends when the stamp's Source is 0.
                    if (newsrc != 0)
                        src = pgSrc.FirstOrDefault().Source;
                    else
                        break;
                }
                // The "\n1" sequence is removed from the stored name before the extension is
                // stripped.
                string name = ctx.ResourceFromID(src).Name.Replace("\n1", "");
                string fName = Path.GetFileNameWithoutExtension(name);
                return fName;
            }
            else
                return "Blank";
        }

        private static void CopyTemplateMarks(XmlNodeList m, OperResult op)
        {
            string jobDir = ExtPoint.Services.Find<ISystemPath>().JobPath(op.JobID);
            string surfDir = Path.Combine(jobDir, "Surfaces");

            Dictionary<string, string> newNames = new Dictionary<string, string>();
            foreach (XmlElement item in m)
            {
                XmlElement file = (XmlElement)item.SelectSingleNode("FileSpec");
                string name = file.GetAttribute("FileName");
                // Files already in the Surfaces folder are skipped.
                if (name.StartsWith(surfDir, StringComparison.CurrentCultureIgnoreCase))
                    continue;

                var db = DBContext.Current;
                var pg = db.TryLoadByName(PageFile.BuildName(name, 1));
                if (pg != null && pg.ResType == GeneratedMarkResType)
                    continue;//是生成的。

                // The same source file used by several elements is copied once, e.g.
                // "C:\t\crop.pdf" becomes "Surfaces\crop.<guid>.pdf", so copies never overwrite
                // each other.
                if (!newNames.TryGetValue(name, out string dest))
                {
                    dest = Path.GetFileNameWithoutExtension(name);
                    dest = string.Format("{0}.{1}.pdf", dest, Guid.NewGuid());
                    dest = Path.Combine(surfDir, dest);
                    System.IO.File.Copy(name, dest);
                    newNames[name] = dest;
                }
                file.SetAttribute("FileName", dest);

                string key = item.GetAttribute("ClipPath");
                float[] arr = item.JDFFloatArray("ClipPath");
                // An empty or all-zero ClipPath is replaced with the crop box read from the source
                // PDF and written in invariant culture, so the decimal separator does not depend
                // on locale.
                if (arr.Length == 0 || arr.All(f => f == 0))
                {
                    var v = new PageInfoClass();
                    // A missing or non-numeric FZ_PageNo falls back to page 1.
                    if (!int.TryParse(item.GetAttribute("FZ_PageNo"), out int r))
                        r = 1;
                    v.OpenPDF(name);
                    try
                    {
                        v.SetCurPage(r);
                        float l = 0, d = 0, rr = 0, t = 0;
                        v.GetPageCropBBox(out l, out d, out rr, out t);
                        item.SetAttribute("ClipPath", string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", l, d, rr, t));
                    }
                    finally
                    {
                        // The PDF is closed even if reading the page or crop box throws.
                        v.ClosePDF();
                    }
                }
            }
        }
    }
}
