/*
 * Wraps a PDF page resource whose Name packs a file path and a page number, separated by a
 * newline. It links to a source file and to a PDF file through parent dependencies chosen by type.
 * Its Label comes from DisplayInfo or, failing that, from the file name and page number. Blank
 * gives a shared page with an empty path; its LastUpdate falls back to Version because no file
 * exists.
 */
using System;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    [Serializable]
    public class PageFile : ConcreteRes<PagePDFInfo>, IResource
    {
        public static string BuildName(string pathName, int pageNo)
        {
            return pathName + '\n' + pageNo;
        }

        public static int CreatePage(string pathName, int nodeID, int colorMode)
        {
            return PageFileExtension.CreatePageFile(pathName, nodeID, colorMode);
        }

        /// <summary>
        /// Loads or creates the page with an empty path and page 1. Only a newly created row gets a
        /// version, an empty box, separations and spots, and it is saved at once.
        /// </summary>
        public static PageFile Blank(DBContext ctx)
        {
            PageFile pg = ctx.LoadOrCreate<PageFile>((byte)Schema.PROC_PDF, BuildName(string.Empty, 1));
            if (pg.IsCreated())
            {
                pg.Version = DateTime.Now;
                pg.SetInfo(new PagePDFInfo() {BBox = new float[4], SepColor=new string[0],
                    Spots = new System.Collections.Generic.Dictionary<string,float[]>(0)
                });
                ctx.SubmitChanges();
            }
            return pg;
        }

        public PageFile(Resource res)
            : base(res)
        { }
        public PageFile()
        { }

        protected Depend DependPDL()
        {
            // Takes the first parent of source-file type; other parents are ignored.
            return DBRow.Depend_Parents.FirstOrDefault(r => r.Resource_Parent.Type == (byte)ResTypes.SrcFile);
        }

        public SrcFile PdlFile
        {
            get
            {
                var depend = DependPDL();
                if (depend == null)
                    return null;
                return new SrcFile(depend.Resource_Parent);
            }
            set
            {
                // With no existing link, null is passed as the dependency to replace.
                DBRow.UpdateDepend(DependPDL(), value);
            }
        }

        protected Depend DependPDF()
        {
            return DBRow.Depend_Parents.FirstOrDefault(r => r.Resource_Parent.Type == (byte)ResTypes.PDFFile);
        }

        public PDFFile PDFFile
        {
            get
            {
                var depend = DependPDF();
                if (depend == null) return null;
                return new PDFFile(depend.Resource_Parent);
            }
            private set
            {
                // value must not be null; the page takes the PDF's job ID before the link is
                // updated.
                DBRow.JobID = value.DBRow.JobID;
                DBRow.UpdateDepend(DependPDF(), value);
            }
        }

        public void SetPDFFile(PDFFile file, int pageNo)
        {
            PDFFile = file;
            this.DBRow.Inx = pageNo;
        }

        string[] _nameSplit;
        public string[] NameSplit
        {
            get
            {
                if (_nameSplit == null)
                    _nameSplit = LineSplit(Name);
                return _nameSplit;
            }
        }
        public string PathName { get { return NameSplit[0]; } }
        public bool IsBlank()
        {
            return PathName.Length == 0;
        }
        /// <summary>
        /// Parses the second part of the name, so "a.pdf\n3" gives 3; it throws if that part is not
        /// a number.
        /// </summary>
        public int PageNo { get { return int.Parse(NameSplit[1]); } }
        public string FileName { get { return Path.GetFileName(PathName); } }

        public PagePDFLabel Label
        {
            get
            {
                string[] parts = LineSplit(DisplayInfo);
                // With no DisplayInfo, the title and page come from the name. Otherwise
                // DisplayInfo holds the title and then the original page number, as the setter
                // joins them.
                if (parts == null)
                {
                    return new PagePDFLabel() { Title = FileName, OrgPageNo = PageNo };
                }
                else
                    return new PagePDFLabel() { Title = parts[0], OrgPageNo = int.Parse(parts[1]) };
            }
            set
            {
                DisplayInfo = LineJoin(value.Title, value.OrgPageNo);
            }
        }
        public override void SetInfo(PagePDFInfo info)
        {
            base.SetInfo(info);
            // Version takes the file's last-write time, or keeps the current Version for a blank
            // page.
            Version = LastUpdate;
        }

        int pdfVersion;
        public int PDFVersion
        {
            get
            {
                return pdfVersion;
            }

            set
            {
                pdfVersion = value;
            }
        }

        public DateTime LastUpdate
        {
            get { if (IsBlank()) return Version; return FileLastWrite(PathName); }
        }
    }
}
