using Beldevo.Workflow.Document;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Interop;
using Beldevo.Collections;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Xml;
using PageInfo = Beldevo.Brabetra.JTP.Norm;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class OperNorm :IOperNorm
    {
        static Guid ColorModeClassID = new Guid("F3EC686B-F08B-44E9-8877-8AE415ED9617");
        Beldevo.Brabetra.IOper m_Oper;
        WeakReference _docRef;
        XmlDocument _docHold;
        uint m_Code;
        string m_Jdf;
        XmlDocument m_Doc
        {
            get
            {
                {
                    var doc = (XmlDocument)_docRef.Target;
                    if (doc != null) return doc;
                }
                lock (this)
                {
                    var doc = (XmlDocument)_docRef.Target;
                    if (doc != null) return doc;

                    doc = new XmlDocument();
                    doc.Load(m_Jdf);
                    _docRef = new WeakReference(doc);
                    _docHold = doc;
                    return doc;
                }
               
            }
        }
        int NodeID()
        {
            return m_Doc.DocumentElement.NodeRowID();
        }
        int ProcID()
        {
            uint procID = 0;
            m_Oper.GetProcID(out procID);
            return (int)procID;
        }

        public void Init(Beldevo.Brabetra.IOper iOper, Beldevo.Workflow.Process.IProcessHost host)
        {
            this.m_Oper = iOper;
            IOper2 iOper2 = (IOper2)iOper;
            iOper2.GetJDFile(out m_Jdf);
            m_Code = 0;
            _docRef = new WeakReference(null);
            m_bFlowAfterPage = IsFlowNextAfterPage();
            _colorMode = new Dictionary<IDocItem, IColorModeJudge>(2);
            ColorDict = new Dictionary<string, int>();
        }

        public void Complete(int code)
        {

            Action<DBContext> autoResolve = null;
            int id;
            foreach (var current in _pdfMulti)
            {
                id = current;
                var snapshot = DBTrans.Snapshot();
                if (autoResolve == null)
                {
                    autoResolve = (db) =>
                    {
                        PDFFile res = (PDFFile)db.Load(id);
                        var stale = res.Pages.Where(o => o.Version != res.Version).ToList();
                        foreach (var stalePage in stale)
                        {
                            stalePage.Delete();
                        }
                    };
                }
                snapshot.AutoSubmit(autoResolve);
            }
            if (m_Code == 2)
            {
                code = 2;

            }
            try
            {

                CompleteOper.SaveJDF(m_Doc, m_Oper);
            }
            catch
            {
                m_Oper.ReportOpInfo(Resource.JTP_Name, string.Format(Resource.SaveJDF_Fail, m_Jdf), 2);
                code = 2;
            }
            finally
            {
                m_Oper.OpOver((uint)code);
            }
            if (!m_bFlowAfterPage)
            {
                CommitHelper.FlowNext(NodeID(), ProcID(), code, _res);
            }
            else
            {
                CommitHelper.FlowNext(NodeID(), ProcID(), code, _resPage);
            }
        }

        public void PageGen(int inx, IDocItem page)
        {
        }
        static int GenColorModeStr(byte cm)
        {
            int colorMode = 0;
            switch (cm)
            {
                case (byte)'G':
                    colorMode = 0;
                    break;
                case (byte)'M':
                case (byte)'C':
                    colorMode = 1;
                    break;
            }
            return colorMode;

        }
        [ComImport, Guid("200071ED-A18D-403A-A8AE-15E7F629CC33")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        internal interface IColorModeJudge
        {
            [DispId(1)]
            void SetNext([In, MarshalAs(UnmanagedType.IUnknown)] Object pNext);
            [DispId(2)]
            byte GetColorMode();
        }

        Dictionary<IDocItem, IColorModeJudge> _colorMode;

        public object WrapBmpGen(IDocItem page, Beldevo.Interop.IComHost host, object bmpGen)
        {
            var plugin = (IColorModeJudge)host.CreateCOM(ColorModeClassID, 1);
            plugin.SetNext(bmpGen);
            lock (_colorMode)
            {
                _colorMode[page] = plugin;
            }
            return plugin;
        }


        public void PostPreviewGen(Beldevo.Workflow.Document.IDocItem page, string jpgPath)
        {
            PDFPage pdfPage = (PDFPage)page;
            var cm = GetColorMode(page);
            if (string.IsNullOrEmpty(jpgPath)) cm = 0;
            ColorDict[pdfPage.PDLPath] = GenColorModeStr(cm);
        }

        Dictionary<string, int> ColorDict;
        byte GetColorMode(IDocItem page)
        {
            try
            {

                IColorModeJudge plugin;
                lock (_colorMode) if (_colorMode.TryGetValue(page, out plugin)) _colorMode.Remove(page);
                else return 0;
                return plugin.GetColorMode();
            }
            catch { return 0; }//分色图失败
        }

        Dictionary<string, float[]> ConvertSpots(PDFPage page)
        {
            if (page.SpotColorNmber == 0) return new Dictionary<string, float[]>(0);
            var colors = page.SpotColorValues;
            var spots = from color in page.SpotColorNames.Select((spot, inx) => new
                        {
                            name = spot,
                            cmyk = new float[]{ 
                                colors[inx, 0] / 255.0f,
                                colors[inx, 1] / 255.0f ,
                                colors[inx, 2] / 255.0f ,
                                colors[inx, 3] / 255.0f ,
                            },
                        })
                        where color.name.Length > 0 || (page.GetSeparationName == null ? false : page.GetSeparationName.Contains(color.name))
                        select color;
            return spots.ToDictionary(o => o.name, o => o.cmyk);
        }
        public void PageReady(int inx, IDocItem page)
        {

            PDFPage Page = (PDFPage)page.ItemData;
            if (CheckSpot(Page))
            {
                return;
            }
            if (CheckSameSpotName(Page))
            {
                return;
            }

            CompleteOper.WritePage(m_Oper, (PDFPage)page);
            int mode = -1;
            if (ColorDict.ContainsKey(Page.PDLPath))
            {
                mode = ColorDict[Page.PDLPath];
                CompleteOper.WriteJDF(m_Doc, Page, mode);
            }
            var info = new PagePDFInfo
            {
                FileSize = Page.FileSize,
                BBox = Page.CropBox,
                PDFVersion = Page.PDFVesion,
                SepColor = Page.GetSeparationName,
                Spots = ConvertSpots(Page),
                ColorMode = mode == -1 ? -1 : mode
            };
            if (info.SepColor == null) info.SepColor = new string[0];
            using (NodeLocker.LockResOut(NodeID()))
            {
                GenPDFPage(Page, info);
            }
            if (m_bFlowAfterPage)
            {
                CommitHelper.FlowNext(NodeID(), ProcID(), 0, _resPage);
                m_Oper.OpPageOver(2);
                _resPage.Clear();
            }

        }
        List<int> _res = new List<int>();
        bool m_bFlowAfterPage = true;
        void GenPDFPage(PDFPage pdf, PagePDFInfo info)
        {
            DBTrans.Snapshot().AutoCommit(ctx =>
            {
                PageFile page;
                string name;
                if (pdf.FileType == PageInfo.PageFileType.ThinPDFMultiPage)
                {
                    name = PageFile.BuildName(pdf.PDFPath, pdf.PageNo);

                    page = ctx.LoadOrCreate<PageFile>(3, name);
                    page.Label = new PagePDFLabel { Title = System.IO.Path.GetFileName(pdf.PDLPath), OrgPageNo = pdf.SepNo };
                    page.SetInfo(info);

                    name = PDFFile.BuildName(pdf.PDFPath);
                    var file = ctx.LoadOrCreate<PDFFile>(4, name);

                    file.Label = System.IO.Path.GetFileName(pdf.PDLPath);

                    var src = ctx.TryLoadByName<SrcFile>(pdf.PDLPath);
                    var node1 = ctx.LoadNode(NodeID());
                    if (src != null) node1.Service<INodeProcess2>().Mark(src.ID, src.Stamp());
                    file.PdlFile = src;
                    node1.UpdateOutput(file);

                    page.SetPDFFile(file, pdf.PageNo);
                    page.SetJobID(node1.JobID);
                    ctx.SubmitChanges();
                    if(_pdfMulti.Add(file.ID))
                        _res.Add(file.ID);
                }
                else
                {
                    name = PageFile.BuildName(pdf.PDFPath, 1);
                    page = ctx.LoadOrCreate<PageFile>(2, name);
                    page.Label = new PagePDFLabel { Title = System.IO.Path.GetFileName(pdf.PDLPath), OrgPageNo = pdf.SepNo };
                    page.SetInfo(info);

                    var src = ctx.TryLoadByName<SrcFile>(pdf.PDLPath);
                    var node1 = ctx.LoadNode(NodeID());
                    node1.UpdateOutput(page);
              
                    if (src != null) node1.Service<INodeProcess2>().Mark(src.ID, src.Stamp());
                    page.PdlFile = src;
                    ctx.SubmitChanges();
                    _res.Add(page.ID);
                    if(m_bFlowAfterPage)
                    _resPage.Add(page.ID);
                }
            });
        }


        bool IsFlowNextAfterPage()
        {
            bool outputAfterPage = false;
            bool filePerPage = false;
            XmlElement element = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(".//ThinPDFParams");  
            if (!string.IsNullOrEmpty(element.GetAttribute("FilePerPage")))
            {  
                filePerPage = bool.Parse(element.GetAttribute("FilePerPage")); 
            }
            if (filePerPage)
            {
                XmlElement element2 =  (XmlElement)m_Doc.DocumentElement.SelectSingleNode(".//AdvancedParams");
                if (!string.IsNullOrEmpty(element2.GetAttribute("FZ_OutputAfterPage")))  
                {
                    outputAfterPage = bool.Parse(element2.GetAttribute("FZ_OutputAfterPage"));
                }
            }
            return outputAfterPage;
        }
        bool CheckSpot(PDFPage Page)
        {
            bool bResult = false;
            if (Page.SpotColorNmber > 0)
            {
                foreach (string sColor in Page.SpotColorNames)
                {
                    m_Oper.ReportOpInfo(Resource.JTP_Name, string.Format(Resource.SPOTSEXIST, Page.PDLPath, Page.SepNo, sColor), 1);
                }
                {
                    XmlElement element = (XmlElement)m_Doc.DocumentElement.SelectSingleNode(".//AdvancedParams");
                    {
                        int iCheckSpot = 0;
                        if (!string.IsNullOrEmpty(element.GetAttribute("FZ_CheckSpotColor")))  
                        {
                            iCheckSpot = (int)element.JDFFloat("FZ_CheckSpotColor");
                        }
                        {
                            {
                                if (iCheckSpot > 0)
                                {
                                    bResult = true;
                                    m_Code = 2;
                                    string sName = Page.PDFPath;
                                    try
                                    {
                                        if (Page.FileType == PageInfo.PageFileType.ThinPDFSinglePage)
                                        {
                                            if (System.IO.File.Exists(sName)) System.IO.File.Delete(sName);
                                            sName = sName.Substring(0, sName.Length - 4);
                                            if (System.IO.File.Exists(sName + "_Pre.jpg"))
                                            {
                                                System.IO.File.Delete(sName + "_Pre.jpg");
                                                System.IO.File.Delete(sName + "_Tmb.jpg");
                                            }
                                        }
                                        else
                                        {
                                            sName = sName.Substring(0, sName.Length - 4);
                                            string module = string.Format("{0}_p{1:D4}", sName, Page.PageNo);
                                            if (System.IO.File.Exists(module + "_Pre.jpg"))
                                            {
                                                System.IO.File.Delete(module + "_Pre.jpg");
                                                System.IO.File.Delete(module + "_Tmb.jpg");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    m_Oper.ReportOpInfo(Resource.JTP_Name, string.Format(Resource.CONTAINSPOT, Page.PDLPath, Page.SepNo), 2);
                                }
                            }
                        }
                    }
                }
            }
            return bResult;
        }

        bool CheckSameSpotName(PDFPage Page)
        {
            bool bSame = false;
            if (Page.SpotColorNmber > 0)
            {
                List<string> SpotColorNames = new List<string>();
                foreach (string sColor in Page.SpotColorNames)
                {
                    if (SpotColorNames.Contains(sColor))
                    {
                        m_Oper.ReportOpInfo(Resource.JTP_Name, string.Format(Resource.SAMESPOTEXIST, Page.PDLPath, Page.SepNo, sColor), 2);
                        bSame = true;
                        m_Code = 2;
                    }
                    else SpotColorNames.Add(sColor);
                }
                {
                    {
                        if (bSame)
                        {
                            string sName = Page.PDFPath;
                            try
                            {
                                if (Page.FileType == PageInfo.PageFileType.ThinPDFSinglePage)
                                {
                                    if (System.IO.File.Exists(sName)) System.IO.File.Delete(sName);
                                    sName = sName.Substring(0, sName.Length - 4);
                                    if (System.IO.File.Exists(sName + "_Pre.jpg"))
                                    {
                                        System.IO.File.Delete(sName + "_Pre.jpg");
                                        System.IO.File.Delete(sName + "_Tmb.jpg");
                                    }
                                }
                                else
                                {
                                    sName = sName.Substring(0, sName.Length - 4);
                                    string module = string.Format("{0}_p{1:D4}", sName, Page.PageNo);
                                    if (System.IO.File.Exists(module + "_Pre.jpg"))
                                    {
                                        System.IO.File.Delete(module + "_Pre.jpg");
                                        System.IO.File.Delete(module + "_Tmb.jpg");
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return bSame;
        }

        List<int> _resPage = new List<int>();

        HashSet<int> _pdfMulti = new HashSet<int>();
        public void PreProcess(Beldevo.Workflow.Process.IWorkItem item)
        {

        }
    }

    // Resource: its strings joined Beldevo.Brabetra.JTP.Resource (014), which it hid in this namespace
#if DUPLICATE_NORM_RESOURCE
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Beldevo.Elecroc.JTP.Norm.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CONTAINSPOT
        {
            get
            {
                return ResourceManager.GetString("CONTAINSPOT", resourceCulture);
            }
        }

        internal static string FinishAPage
        {
            get
            {
                return ResourceManager.GetString("FinishAPage", resourceCulture);
            }
        }

        internal static string JTP_Name
        {
            get
            {
                return ResourceManager.GetString("JTP_Name", resourceCulture);
            }
        }

        internal static string SAMESPOTEXIST
        {
            get
            {
                return ResourceManager.GetString("SAMESPOTEXIST", resourceCulture);
            }
        }

        internal static string SaveJDF_Fail
        {
            get
            {
                return ResourceManager.GetString("SaveJDF_Fail", resourceCulture);
            }
        }

        internal static string SendPage_Fail
        {
            get
            {
                return ResourceManager.GetString("SendPage_Fail", resourceCulture);
            }
        }

        internal static string SPOTSEXIST
        {
            get
            {
                return ResourceManager.GetString("SPOTSEXIST", resourceCulture);
            }
        }

    }
#endif
    [ElecrocExtension]
    public class NormExt : INormProtocol
    {
        public void Config(Beldevo.Workflow.Process.IProcessHost host)
        {
        }

        public IOperNorm Create()
        {
            return new OperNorm();
        }

        static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            hub.Register<INormProtocol>(new NormExt());
        }
    }
}
