/*
 * Gathers hash results produced while ripping into a HashStore and supplies helpers for verify
 * sheets. PIHashStore chains a filter that gives each work item a participant. The participant
 * listens for hash results and stores each non-empty one under the item's first page path, its
 * one-based page number and the next free parameter index. HashStore nests dictionaries by path,
 * then page, then parameter index, and every read or write of them goes through a lock on the
 * outer dictionary. ParseVerifySheet turns the JDF layout elements into one-page SheetFaces, drops
 * those with no file name, and removes duplicates by page number and path ignoring case. Extension
 * builds an ID-prefixed file path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using System.Xml;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class PIHashStore : IPlugin,IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
                PluginHelper.Filters(host).Chain(new Filter());
        }
        public void Shutdown(IProcessHost host)
        { }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        { }
        private class Participant : RipParticipant
        {
            private readonly IWorkItem Item;

            public Participant(IWorkItem item)
            { Item = item; }

            public override int Ordinal
            {
                get
                {
                    return 16;
                }
            }
            public override void BuildContext(ContextDict context)
            {
                //文档对象为SheetFace;第一页.
                ISheetFace face = Item.FindOrigin<IDocItem>().ItemData as ISheetFace;
                SheetPage page = face.Contents().First();
                int PageNo = page.PageNo;
                String PathName = page.PathName;

                // The HashStore is read from the item's step parameters, where the input wrappers
                // place it, and the handler below writes into that instance.
                HashStore hashstore = (HashStore)(this.Item.StepParam()[typeof(HashStore)]);

                context.Connect(
                    (object o, HashResultArgs a) =>
                    {
                        // Results without colors are dropped. StoreAHash's merge branch reads
                        // Colors[0], so it needs at least one color.
                        if (a.Colors.Count == 0)
                            return;
                        // The page number is made one-based before use. The index is one past the
                        // page's current count: a page with two stored results gives 3.
                        int nParamInx = hashstore.GetAvailableInx(PathName, PageNo + 1);
                        hashstore.StoreAHash(PathName, PageNo + 1, nParamInx, a,page.IsSep);
                    });
                base.BuildContext(context);
            }
        }
        private class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                return base.Init(rip, item, context).Chain(new Participant(item));
            }
        }

    }

    public class HashStore
    {
        /// <summary>
        /// The outer key is the file path, the middle key the one-based page number and the inner
        /// key the parameter index.
        /// </summary>
        protected Dictionary<string, Dictionary<int, Dictionary<int, HashResultArgs>>> HashDict;

        public HashStore()
        {
            this.HashDict = new Dictionary<String, Dictionary<int, Dictionary<int, HashResultArgs>>>();
            this.IsDotVerify = false;
        }

        public void StoreAHash(String strPath, int nPageNo, int nParamInx, HashResultArgs argsHash,bool bAdd)
        {
            StoreAHash(strPath, nPageNo, nParamInx, argsHash, bAdd, false);
        }

        /// <summary>
        /// Replace takes precedence over merge, and both apply only when the index already exists.
        /// Otherwise Dictionary.Add is used, which throws if the index is already taken.
        /// </summary>
        public void StoreAHash(String strPath, int nPageNo, int nParamInx, HashResultArgs argsHash, bool bAdd, Boolean breplace)
        {
            lock (this.HashDict)
            {
                if (false == this.HashDict.ContainsKey(strPath))
                {
                    this.HashDict[strPath] = new Dictionary<int, Dictionary<int, HashResultArgs>>();
                }


                if (false == this.HashDict[strPath].ContainsKey(nPageNo))
                {
                    this.HashDict[strPath][nPageNo] = new Dictionary<int, HashResultArgs>();
                }

                if (breplace && this.HashDict[strPath][nPageNo].ContainsKey(nParamInx))
                {
                    this.HashDict[strPath][nPageNo][nParamInx] = argsHash;
                }                                
                else if (bAdd && this.HashDict[strPath][nPageNo].ContainsKey(nParamInx))
                {
                    // Only element 0 of the new result's colors and hash values is appended, so a
                    // result with several colors adds just its first.
                    this.HashDict[strPath][nPageNo][nParamInx].Colors.Add(argsHash.Colors[0]);
                    this.HashDict[strPath][nPageNo][nParamInx].HashVals.Add(argsHash.HashVals[0]);
                }
                else
                {                    
                    this.HashDict[strPath][nPageNo].Add(nParamInx, argsHash);
                }
            }
        }

        public HashResultArgs GetPageHashList(String strPath, int nPageNo, int nParamInx)
        {
            HashResultArgs hashListToRet = null;

            lock (this.HashDict)
            {
                if (this.HashDict.ContainsKey(strPath) && this.HashDict[strPath].ContainsKey(nPageNo) && this.HashDict[strPath][nPageNo].ContainsKey(nParamInx))
                {
                    hashListToRet = this.HashDict[strPath][nPageNo][nParamInx];
                }
            }
            return hashListToRet;
        }

        public int GetAvailableInx(String strPath, int nPageNo)
        {
            // Gives 1 for an unknown path or page, otherwise count plus one: a page with entries 1
            // and 2 gives 3.
            int inxToRet = 1;
            lock (this.HashDict)
            {
                if (this.HashDict.ContainsKey(strPath) && this.HashDict[strPath].ContainsKey(nPageNo))
                {
                    inxToRet = this.HashDict[strPath][nPageNo].Count + 1;
                }
            }
            return inxToRet;
        }

        public Dictionary<String, Dictionary<int, Dictionary<int, HashResultArgs>>> GetHashDict()
        {
            // Returns the inner dictionary itself, not a copy, outside the lock.
            return this.HashDict;
        }

        /// <summary>
        /// Set to false in the constructor. IsClear and IsRegen start as false, the bool default.
        /// </summary>
        public bool IsDotVerify { get; set; }

        public bool IsClear { get; set; }

        public bool IsRegen { get; set; }
    }

    public static class Extension
    {
        /// <summary>
        /// An empty path gives an empty string. Otherwise the ID is prefixed to the file name in
        /// the same directory: ID 5 and "a.pdf" become "5_a.pdf" there.
        /// </summary>
        public static String GenVerifyPDFPath(this String strPDFPath,uint jtpID)
        {
            if (strPDFPath.Length == 0)
            {
                return String.Empty;
            }
            String strDirPath = System.IO.Path.GetDirectoryName(strPDFPath);
            String strFileName = System.IO.Path.GetFileName(strPDFPath);
            String strJtpIDFileName = String.Format("{0}_{1}"
                , jtpID.ToString(), strFileName);
            return System.IO.Path.Combine(strDirPath, strJtpIDFileName);
        }
    }

    [Serializable]
    public class SheetFaceEquality : IEqualityComparer<SheetFace>
    {
        public bool Equals(SheetFace x, SheetFace y)
        {
            // Only the first page is compared: faces are equal when the page numbers match and the
            // paths match ignoring case.
            if(x.Pages[0].PageNo != y.Pages[0].PageNo)
            {
                return false;
            }
            return String.Compare(x.Pages[0].PathName, y.Pages[0].PathName, true) == 0;
        }
        public int GetHashCode(SheetFace obj)
        {
            return obj.Pages[0].PathName.GetHashCode() + obj.Pages[0].PageNo;
        }
    }

    public class ParseVerifySheet
    {
        public readonly XmlDocument Doc;
        public readonly String JdfFile;

        public readonly IOper Oper;

        /// <summary>
        /// Holds the LayoutElement nodes of the in_Page run list, filled once by Init from the
        /// constructor.
        /// </summary>
        private XmlNodeList _pages;

        public ParseVerifySheet(OperItem oper)
        {
            Oper = oper.Oper;
            Doc = oper.Jdf;
            this.JdfFile = oper.JDFile;
            this.Init();
        }

        public XmlElement DocElement
        {
            get { return Doc.DocumentElement; }
        }

        private void Init()
        {
            //拼版页面的RunList ID = in_Page,定位
            XmlNode docList = this.DocElement.SelectSingleNode(".//RunList[@ID='in_Page']");
            this._pages = docList.SelectNodes(".//LayoutElement");
        }

        public IEnumerable<SheetFace> FaceList()
        {
            // Null faces are removed before Distinct, which keeps the first face for each page
            // number and path.
            return
                _pages.Cast<XmlElement>()
                    .Select(e => this.GenSheetFace(e))
                    .Where(a => a != null)
                    .Distinct(new SheetFaceEquality());
        }

        public SheetFace GenSheetFace(XmlElement obj)
        {
            XmlElement FileSpecElement = (XmlElement)obj.SelectSingleNode("FileSpec");
            String strPageNo = obj.GetAttribute("FZ_PageNo");
            String strFileName = FileSpecElement.GetAttribute("FileName");
            // A LayoutElement with an empty FileName yields no face.
            if (strFileName.Length == 0)
            {
                return null;
            }
            SheetPage page = new SheetPage();
            String mm = "1 0 0 1 0 0";
            page.IsDoc = true;
            // The CTM is the identity matrix, parsed with the invariant culture into six floats.
            page.CTM = mm.Split().Select((s) => { float a; float.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out a); return a; }).ToArray();
            page.PathName = strFileName;

            if (!String.IsNullOrEmpty(strPageNo))
            {
                // FZ_PageNo is one-based in the JDF and is stored here zero-based. When the
                // attribute is absent, PageNo keeps the value SheetPage gives it.
                page.PageNo = Int32.Parse(strPageNo) - 1;
            }
            page.BBox = obj.JDFFloatArray("ClipPath");
            page.ClipBox = page.BBox;
            page.SepList = obj.SelectNodes("SeparationSpec").Cast<XmlElement>().Select(e => e.GetAttribute("SeparationName")).ToArray();
            SheetFace face = new SheetFace();
            SheetPage[] aa = new SheetPage[1]; aa[0] = page;
            String strPathName = page.PathName;
            // Takes the text after the last slash or backslash. When neither is found the index is
            // -1, so the whole path is kept.
            int nfIndex = strPathName.LastIndexOfAny(new[] { '\\', '/' });
            String strFileName1 = strPathName.Substring(nfIndex + 1);
            String strFace = strFileName1;
            int nIndex = strFileName1.LastIndexOf('.');
            // When the name has an extension, the face name is the stem plus the one-based page in
            // four digits: "doc.pdf" with PageNo 2 gives "doc_p0003". Without a dot the bare file
            // name is used.
            if (nIndex >= 0)
            {
                strFace = String.Format("{0}_p{1:D4}", strFileName1.Substring(0, nIndex),
                    page.PageNo + 1);
            }
            face.FaceName = strFace;
            face.SideName = "Front";
            face.BBox = page.BBox;
            face.Pages = aa;

            return face;
        }
    }

}
