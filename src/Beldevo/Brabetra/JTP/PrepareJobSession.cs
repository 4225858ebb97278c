/*
 * Supplies job-preparation extensions. These are a default parser that reads a job's input
 * resource IDs from its JDF, the contract for writing per-product results, JdfWrapper decorators
 * that record spot colours into an XML spot table before a JDF commit, and a database-backed
 * resource query service. The spot wrappers are installed through IKeyedPackager for specific
 * integer keys. They gather spot CMYK values from the committed resources and merge them into a
 * .spt file while holding a write lock. Every other call is passed to the wrapper they enclose.
 * ResourceService opens a DBContext for each query and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Threading;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// Holds the input resource IDs. WrapResInList stores it in the step parameters under the key
    /// typeof(ResInList).
    /// </summary>
    public struct ResInList
    {
        public IList<int> ResIn;
    }

    public interface IParseResInList
    {
        IList<int> Parse(OperItem oper);
    }

    [ElecrocExtension]
    class DefResInParser : IParseResInList
    {
        /// <summary>
        /// Resolves IReadResInList on every call and passes it the operation's JDF root element.
        /// WrapResInList rejects a null result with an exception.
        /// </summary>
        public IList<int> Parse(OperItem oper)
        {
            IReadResInList resRdr = ExtPoint.Services.Find<IReadResInList>();
            return resRdr.Parse(oper.Jdf.DocumentElement);
        }

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        { hub.Register<IParseResInList>(new DefResInParser()); }
    }

    public interface IWriteResultRes
    {
        // one Init() per job
        void Init(IExecItem input, IDocAdapter doc);
        // foreach of the product, in order
        void WriteRes(IDocAdapter doc, int inx, IList<int> res);
        // after all the production with 'res'
        void FlowOut(IList<int> res, int result);
    }

    /// <summary>
    /// Decorates the JdfWrapper for keys 164 and 165. Before the inner commit it merges the spot
    /// colours of the committed page files into the spot table named in the JDF; every other call
    /// is forwarded to _inner.
    /// </summary>
    [ElecrocExtension]
    class JDFProofSpot : JdfWrapper
    {
        private JdfWrapper _inner;
        private static readonly object SpotTableLock = new object();

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var pkger = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
                // next(o) builds the wrapper that would otherwise be returned for the key, and it
                // becomes _inner.
                pkger.Wrap(164, 0, (o, next) => new JDFProofSpot { _inner = next(o) });
                pkger.Wrap(165, 0, (o, next) => new JDFProofSpot { _inner = next(o) });
                return true;
            });
        }

        public override System.Xml.XmlElement CreateMinimal()
        {
            return _inner.CreateMinimal();
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            string[] para = GetSpotTablePara(root);
            var jobSpots = new Dictionary<string, float[]>();
            // When several pages define the same spot name, the later page's CMYK value overwrites
            // the earlier one.
            foreach (PageFile page in res.OfType<PageFile>())
                foreach (KeyValuePair<string, float[]> kvp in page.CopyInfo().Spots ?? new Dictionary<string, float[]>())
                    jobSpots[kvp.Key] = kvp.Value;
            // The write lock covers the whole load-modify-save of the table, so concurrent commits
            // do not overwrite each other's changes.
            using (ExtPoint.Services.Find<LockShop>().LockWrite(SpotTableLock))
                Write2SpotTable(jobSpots, para[0], string.Compare(para[1], "true", true) == 0);
            // The inner commit runs only after the table has been written. If the write throws,
            // the inner commit is never reached.
            _inner.PrepareCommit(root, res);
        }

        /// <summary>
        /// Returns the table path and the raw FZ_ReplaceSpot text. For example, FZ_SpotTable
        /// "Default" gives ServerRoot\Resources\Spots\Default.spt. The method assumes the
        /// Proof2_ColorSetting element exists; if it does not, the cast yields null and
        /// GetAttribute throws.
        /// </summary>
        protected string[] GetSpotTablePara(XmlElement root)
        {
            XmlElement colorSetting = (XmlElement)root.SelectSingleNode("/JDF/ResourcePool/Proof2_Params/Proof2_ColorSetting");
            string replaceSpot = colorSetting.GetAttribute("FZ_ReplaceSpot");
            string spotTable = colorSetting.GetAttribute("FZ_SpotTable");
            // The trailing separator makes the prefix check below match only paths inside Spots,
            // not a sibling folder such as "Spots2".
            string spotsFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(SolvoVio.Instance.ServerRoot, "Resources", "Spots") + System.IO.Path.DirectorySeparatorChar);
            string spotTableFilePath = System.IO.Path.GetFullPath(spotsFolder + spotTable + ".spt");
            // A name such as "..\Other" resolves to Resources\Other.spt, fails this check, and
            // causes an ArgumentException.
            if (!spotTableFilePath.StartsWith(spotsFolder, StringComparison.OrdinalIgnoreCase))
            { throw new ArgumentException("Spot table must be located in the Spots folder"); }

            return new string[] { spotTableFilePath, replaceSpot };
        }

        /// <summary>
        /// For each spot name, sets the Value of the Spot element with that Name or appends a new
        /// Spot element, then saves the whole file back to the same path.
        /// </summary>
        protected void Write2SpotTable(Dictionary<string, float[]> jobSpotDictionary, string spotTableFilePath, bool bReplaceSpot)
        {
            XmlDocument spotTableDoc = new XmlDocument();
            // With no resolver, Load fetches no external DTD or entity.
            spotTableDoc.XmlResolver = null;
            spotTableDoc.Load(spotTableFilePath);
            XmlElement root = spotTableDoc.DocumentElement;

            foreach (string spotName in jobSpotDictionary.Keys)
            {
                // A spot with exactly this name is never written to the table.
                if (spotName.Equals("PROOF200402041614"))
                {
                    continue;
                }

                // The spot name is placed between double quotes inside the XPath predicate.
                XmlElement spot = (XmlElement)root.SelectSingleNode(@"/SpotSet/Spot[@Name=""" + spotName + @"""]");
                if (null == spot)
                {
                    float[] jobSpotCMYK = jobSpotDictionary[spotName];

                    XmlElement element = spotTableDoc.CreateElement("Spot");
                    element.SetAttribute("Name", spotName);

                    element.SetAttribute("Value", CMYKToString(jobSpotCMYK));
                    root.AppendChild(element);
                }
                else
                {
                    float[] jobSpotCMYK = jobSpotDictionary[spotName];
                    spot.SetAttribute("Value", CMYKToString(jobSpotCMYK));
                }
            }
            spotTableDoc.Save(spotTableFilePath);
        }

        /// <summary>
        /// Scales each of the first four components to a percent and rounds it to a whole number,
        /// joining the results with spaces. For example, [0.5, 0.256, 0, 1] gives "50 26 0 100".
        /// Math.Round rounds midpoints to even, so 0.125 becomes 12. An array shorter than four
        /// elements throws IndexOutOfRangeException.
        /// </summary>
        protected string CMYKToString(float[] cmyk)
        {
            float fCValue = (float)Math.Round(cmyk[0] * 100, 0);
            float fMValue = (float)Math.Round(cmyk[1] * 100, 0);
            float fYValue = (float)Math.Round(cmyk[2] * 100, 0);
            float fKValue = (float)Math.Round(cmyk[3] * 100, 0);
            string strCMYKValue = fCValue + " " + fMValue + " " + fYValue + " " + fKValue;
            return strCMYKValue;
        }

        public override void WriteJdf(string param, XmlElement root)
        {
            _inner.WriteJdf(param, root);
        }
        public override String ReadJdf(XmlElement root)
        { return _inner.ReadJdf(root); }

        public override void ResolveExtLink(System.Xml.XmlElement root, string JobPath)
        {
            _inner.ResolveExtLink(root, JobPath);
        }
    }

    /// <summary>
    /// Answers page-resource questions from the database. Each method opens its own DBContext and
    /// disposes it before returning.
    /// </summary>
    [ElecrocExtension]
    class ResourceService : IResourceService
    {
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.Register<IResourceService>(new ResourceService());
        }

        /// <summary>
        /// Returns true only for an existing resource whose ResType is 3. A missing ID gives false.
        /// </summary>
        public bool MultiPage(int nResID)
        {
            using (DBContext dbc = DBContext.Default())
            {
                IResource root = dbc.TryLoad(nResID);
                if (null != root)
                {
                    return root.ResType == 3;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks the page-1 resource built from the path. A missing resource gives true, unlike
        /// MultiPage, which gives false.
        /// </summary>
        public bool IsMultiPagePDF(string pathName)
        {
            using (DBContext dbc = DBContext.Default())
            {
                IResource res = dbc.TryLoadByName(PageFile.BuildName(pathName, 1));
                if (null != res)
                {
                    return (res.ResType == 3);
                }
                return true;
            }
        }

        /// <summary>
        /// Takes the origin name from page 1's label Title. The page number is 0 for ResType 3 and
        /// the label's OrgPageNo otherwise. When the resource is missing, info is empty and the
        /// method returns false.
        /// </summary>
        public bool GetOriginName(string pathName, out PageResInfo info)
        {
            using (DBContext dbc = DBContext.Default())
            {
                PageFile pf = (PageFile)dbc.TryLoadByName(PageFile.BuildName(pathName, 1));
                if (null != pf)
                {
                    info = new PageResInfo();
                    info.strOriginName = pf.Label.Title;
                    if (pf.ResType == 3)
                    {
                        info.nPageNo = 0;
                    }
                    else
                    {
                        info.nPageNo = pf.Label.OrgPageNo;
                    }
                    return true;
                }
                info = new PageResInfo();
                return false;
            }
        }

        /// <summary>
        /// Example: DisplayInfo "3\nCover\n5" gives the page-number type, name "Cover" and page 5.
        /// "1\nCover" gives the regular type, name "Cover" and page 0. The third field is read only
        /// when the code is 2 or 3.
        /// </summary>
        public DotDisplayName GetDotDisplayName(string pathName, string color)
        {
            DotDisplayName displayName = new DotDisplayName
            {
                nDisplayNameType = DisplayNameType.DisplayNameTypeRegular,
                strDisplayName = string.Empty,
                nPageNo = 0
            };
            DBContext dbc = DBContext.Default();
            try
            {
                DotFilePage res = (DotFilePage)dbc.TryLoadByName(DotFile.BuildPageName(pathName, color));
                if (null != res)
                {
                    string[] info = res.DisplayInfo.Split('\n');
                    if (int.Parse(info[0]) == 3 || int.Parse(info[0]) == 2)
                    {
                        displayName.nPageNo = int.Parse(info[2]);
                        displayName.nDisplayNameType = DisplayNameType.DisplayNameTypePageNumber;
                    }
                    displayName.strDisplayName = info[1];
                }
                return displayName;
            }
            finally
            {
                // This try/finally does the same disposal as the using blocks in the methods
                // above.
                if (null != dbc)
                    dbc.Dispose();
            }
        }
    }

    /// <summary>
    /// Decorates the JdfWrapper for key 242. It collects spots from page files and from the pages
    /// placed on surfaces, and always merges them into Default.spt.
    /// </summary>
    [ElecrocExtension]
    class JDFNewPrintSpot : JDFProofSpot
    {
        /// <summary>
        /// This class has its own _inner and lock object, separate from the private ones in
        /// JDFProofSpot, and its overrides use only these.
        /// </summary>
        private JdfWrapper _inner;
        private static readonly object SpotTableLock = new object();

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var pkger = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
                pkger.Wrap(242, 0, (o, next) => new JDFNewPrintSpot { _inner = next(o) });
                return true;
            });
        }

        public override System.Xml.XmlElement CreateMinimal()
        {
            return _inner.CreateMinimal();
        }

        /// <summary>
        /// Resource types 2 and 3 are read as PageFile and type 8 as Surface. Other types add no
        /// spots. A later spot with the same name overwrites an earlier one.
        /// </summary>
        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            Dictionary<string, float[]> jobSpotDictionary = new Dictionary<string, float[]>();
            foreach (var item in res)
            {
                switch (item.ResType)
                {
                    case 2:
                    case 3:
                        PageFile pf = (PageFile)item;
                        PagePDFInfo pInfo = pf.CopyInfo();
                        foreach (KeyValuePair<string, float[]> kvp in pInfo.Spots ?? new Dictionary<string, float[]>())
                        {
                            jobSpotDictionary[kvp.Key] = kvp.Value;
                        }
                        break;
                    // A surface contributes the spots of every page placed on it. Pages whose
                    // Spots is null are skipped.
                    case 8:
                        Surface fSurf = (Surface)item;
                        SurfaceInfo sInfo = fSurf.CopyInfo();
                        foreach (PageFile aFile in sInfo.Objs.Select(o => o.Page))
                        {
                            PagePDFInfo pfInfo = aFile.CopyInfo();
                            if (null != pfInfo.Spots)
                            {
                                foreach (KeyValuePair<string, float[]> kvp in pfInfo.Spots)
                                {
                                    jobSpotDictionary[kvp.Key] = kvp.Value;
                                }
                            }
                        }
                        break;

                }
            }
                string spotTableFilePath = System.IO.Path.Combine(SolvoVio.Instance.ServerRoot, "Resources", "Spots", "Default.spt");

                var lkshop = ExtPoint.Services.Find<LockShop>();
                using (lkshop.LockWrite(SpotTableLock))
                {
                    // The replace flag is always false here.
                    Write2SpotTable(jobSpotDictionary, spotTableFilePath, false);
                }
                _inner.PrepareCommit(root, res);

        }

        public override void WriteJdf(string param, XmlElement root)
        {
            _inner.WriteJdf(param, root);
        }
        public override String ReadJdf(XmlElement root)
        { return _inner.ReadJdf(root); }

        public override void ResolveExtLink(System.Xml.XmlElement root, string JobPath)
        {
            _inner.ResolveExtLink(root, JobPath);
        }
    }
}
