/*
 * Builds the JDF structure that describes resources: a base class for handlers that write
 * resources into a JDF document, plus helpers that build a Run > RunSeparation > LayoutElement >
 * FileSpec chain under a RunList element. Its extension entry registers a keyed packager of
 * IResourceJDFHandler instances, keyed by int, with the hub. Each CreateElement overload appends
 * one new Run to the given RunList and returns that Run's LayoutElement so the caller can add more
 * under it. The overloads that take separation names reuse a simpler overload and then add
 * SeparationSpec children. PageRange, PageSplit and ExportInx are plain stored settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf.Accessor {
    [ElecrocExtension]
    public abstract class ResourceAccessor : IResourceJDFHandler {
        public abstract void WriteJDF(XmlElement doc, IEnumerable<Stock.IResource> res);
        /// <summary>
        /// The base version throws NotSupportedException, so resources can be read back from a JDF
        /// element only through a subclass that overrides this.
        /// </summary>
        public virtual IEnumerable<Stock.IResource> ReadJDF(DBContext db, XmlElement doc) { throw new NotSupportedException(); }
        /// <summary>
        /// Extension entry point: registers a new KeyedPackager for IResourceJDFHandler with the
        /// hub under that interface type.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            hub.Register<Collections.IKeyedPackager<int, IResourceJDFHandler>>(new Collections.KeyedPackager<int, IResourceJDFHandler>());
        }

        string strPageRange;
        public string PageRange {
            get { return strPageRange; }
            set { strPageRange = value; }
        }

        int nPageSplit;
        public int PageSplit {
            get {
                return nPageSplit;
            }
            set {
                nPageSplit = value;
            }
        }

        string strExportInx;
        public string ExportInx
        {
            get { return strExportInx; }
            set { strExportInx = value; }
        }

        /// <summary>
        /// Creates every node through Runlist.OwnerDocument, so Runlist must belong to a document.
        /// FileSpec gets only FileName. Each call adds a new Run, so calling twice with the same
        /// file gives two Runs.
        /// </summary>
        public static XmlElement CreateElement(XmlElement Runlist, string FileName) {
            XmlElement Run = Runlist.OwnerDocument.CreateElement("Run");
            XmlElement RunSep = Runlist.OwnerDocument.CreateElement("RunSeparation");
            XmlElement Layout = Runlist.OwnerDocument.CreateElement("LayoutElement");
            XmlElement FS = Runlist.OwnerDocument.CreateElement("FileSpec");
            Run.AppendChild(RunSep);
            RunSep.AppendChild(Layout);
            Layout.AppendChild(FS);
            FS.SetAttribute("FileName", FileName);

            // The Run is attached as the last child of Runlist only after its subtree is complete,
            // and the LayoutElement returned is already inside the tree.
            Runlist.AppendChild(Run);
            return Layout;
        }

        /// <summary>
        /// Builds the same chain as the FileName-only overload and also writes PDFVersion and
        /// ColorMode on FileSpec, both taken as ToString() of a copy of the page file's info.
        /// </summary>
        public static XmlElement CreateElement(XmlElement Runlist, string FileName, Stock.PageFile pageFile) {
            Stock.PagePDFInfo Info = pageFile.CopyInfo();

            XmlElement Run = Runlist.OwnerDocument.CreateElement("Run");
            XmlElement RunSep = Runlist.OwnerDocument.CreateElement("RunSeparation");
            XmlElement Layout = Runlist.OwnerDocument.CreateElement("LayoutElement");
            XmlElement FS = Runlist.OwnerDocument.CreateElement("FileSpec");
            Run.AppendChild(RunSep);
            RunSep.AppendChild(Layout);
            Layout.AppendChild(FS);
            FS.SetAttribute("FileName", FileName);
            FS.SetAttribute("PDFVersion", Info.PDFVersion.ToString());
            FS.SetAttribute("ColorMode", Info.ColorMode.ToString());

            Runlist.AppendChild(Run);
            return Layout;
        }

        /// <summary>
        /// Delegates to the page-file overload, then appends one SeparationSpec per entry of sep,
        /// after the FileSpec and in array order. For example, sep {"Cyan","Black"} gives FileSpec,
        /// SeparationSpec Cyan, SeparationSpec Black. An empty array adds none, and a null array
        /// throws when foreach reads it.
        /// </summary>
        public static XmlElement CreateElement(XmlElement Runlist, string FileName, string[] sep, Stock.PageFile pageFile) {
            XmlElement Layout = CreateElement(Runlist, FileName, pageFile);
            XmlElement SepSpec;
            foreach (string s in sep) {
                SepSpec = Layout.OwnerDocument.CreateElement("SeparationSpec");
                SepSpec.SetAttribute("SeparationName", s);
                Layout.AppendChild(SepSpec);
            }
            return Layout;
        }

        /// <summary>
        /// Same as the overload above, but it builds on the FileName-only overload, so FileSpec
        /// carries no PDFVersion or ColorMode.
        /// </summary>
        public static XmlElement CreateElement(XmlElement Runlist, string FileName, string[] sep) {
            XmlElement Layout = CreateElement(Runlist, FileName);
            XmlElement SepSpec;
            foreach (string s in sep) {
                SepSpec = Layout.OwnerDocument.CreateElement("SeparationSpec");
                SepSpec.SetAttribute("SeparationName", s);
                Layout.AppendChild(SepSpec);
            }
            return Layout;
        }

        /// <summary>
        /// Builds the chain for a dot file. FileName comes from dotRes.PathName, and FileSpec gets
        /// hot-folder, separation, job type, anti-curve, size and database ID attributes, with
        /// jobNo written as text. The DotPage info is copied again for each attribute that reads
        /// it.
        /// </summary>
        public static XmlElement CreateElement(XmlElement runList, Beldevo.Brabetra.Stock.DotFile dotRes, int jobNo) {
            XmlElement Run = runList.OwnerDocument.CreateElement("Run");
            XmlElement RunSep = runList.OwnerDocument.CreateElement("RunSeparation");
            XmlElement Layout = runList.OwnerDocument.CreateElement("LayoutElement");
            XmlElement FS = runList.OwnerDocument.CreateElement("FileSpec");
            Run.AppendChild(RunSep);
            RunSep.AppendChild(Layout);
            Layout.AppendChild(FS);
            FS.SetAttribute("FileName", dotRes.PathName);
            Stock.DotFileInfo Info = dotRes.CopyInfo();
            FS.SetAttribute("HotFolderName", Info.HotFolderName);
            FS.SetAttribute("HotFolderNodeId", Info.HotFolderNodeID);
            FS.SetAttribute("SeparationName", dotRes.Color);
            FS.SetAttribute("JobType", Info.JobType);
            FS.SetAttribute("AntiCurve", dotRes.DotPage.CopyInfo().AntiCurve);
            FS.SetAttribute("JobNo", jobNo.ToString());
            FS.SetAttribute("CIP3Info", Info.CIPName);
            FS.SetAttribute("Width", dotRes.DotPage.CopyInfo().Width.ToString());
            FS.SetAttribute("Height", dotRes.DotPage.CopyInfo().Height.ToString());
            // ResID is the dot file's own database row ID, and the source lookups below start from
            // it.
            FS.SetAttribute("ResID", dotRes.DBRow.ID.ToString());

            // The using block disposes the default DBContext even when the catch below absorbs an
            // exception.
            using (DBContext db = DBContext.Default())
            {
                try
                {
                    // ClipPath is set inside the try, so an exception while reading BBox also
                    // skips SrcResID and srcJobName.
                    FS.SetAttribute("ClipPath", dotRes.DotPage.CopyInfo().BBox.ToString());
                    // Walks two levels of source files. The first source of this resource becomes
                    // SrcResID, and the first source of that source is loaded to give srcJobName.
                    // For example, resource 7 with sources [5], where resource 5 has sources [3],
                    // gives SrcResID 5 and srcJobName from resource 3's Name. A missing link at
                    // the second level, or a missing resource, writes an empty srcJobName.
                    List<int> lst=db.ResourceSourceFiles(dotRes.DBRow.ID).ToList();
                    if (lst.Count > 0)
                    {
                        FS.SetAttribute("SrcResID", lst[0].ToString());
                        List<int> lstHandFold = db.ResourceSourceFiles(lst[0]).ToList();
                        if (lstHandFold.Count > 0)
                        {
                            DB.Resource r = db.ResourceFromID(lstHandFold[0]);
                            if (r != null)
                            {
                                FS.SetAttribute("srcJobName", r.Name.ToString());
                            }
                            else
                                FS.SetAttribute("srcJobName", "");
                        }
                        else
                            FS.SetAttribute("srcJobName", "");
                    }
                    else
                    {
                        // Without a source file, both attributes are still written, with empty
                        // values.
                        FS.SetAttribute("SrcResID", "");
                        FS.SetAttribute("srcJobName", "");
                    }
                }
                catch
                {
                }
            }

            // The Run is appended after the lookups, so it is added even when they throw; it then
            // carries whatever attributes were set before the exception.
            runList.AppendChild(Run);
            return Layout;
        }
    }
}
