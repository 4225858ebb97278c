/*
 * Wraps a dot-file resource whose Name packs a file path and a color, separated by a newline, and
 * exposes those parts, the file's last-write time and the link to its parent DotFilePage. The
 * color decides whether the plane is a process plane or a spot plane. BuildPageName strips the
 * color suffix from the path to give the page's name. PdfFileNameInfo reads the job's JDF, located
 * by the ProcID in the stored DotFileInfo, to find the source PDF.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    public class DotFile : ConcreteRes<DotFileInfo>, IResource
    {
        public static string BuildName(string pathName, string color)
        {
            return pathName + '\n' + color;
        }

        /// <summary>
        /// Requires a '.' in pathName and an '_' before the color. It drops the extension, starts
        /// where the color should begin and walks back to the nearest underscore, then cuts there.
        /// For example, "scan/p1_Cyan.tif" with "Cyan" becomes "scan/p1_Cyan", colbeg is 8,
        /// pathName[7] is '_', and the result is "scan/p1".
        /// </summary>
        public static string BuildPageName(string pathName, string color)
        {
            pathName = pathName.Substring(0, pathName.LastIndexOf('.'));
            int colbeg = pathName.Length - color.Length;
            while (pathName[colbeg - 1] != '_') colbeg--;
            pathName = pathName.Substring(0, colbeg - 1);
            return pathName;
        }

        public DotFile()
        { }
        public DotFile(Resource res)
            : base(res)
        { }

        private string[] _nameSplit;
        public string[] NameSplit
        {
            get
            {
                // Split once and cached; Name is expected to hold the path and then the color, as
                // BuildName joins them.
                if (_nameSplit == null) _nameSplit = LineSplit(Name);
                return _nameSplit;
            }
        }
        public string PathName { get { return NameSplit[0]; } }
        public string Color { get { return NameSplit[1]; } }
        public string FileName { get { return Path.GetFileName(PathName); } }
        public string SpotName { get { return this.Color; } }
        public bool IsSpotPlane
        {
            get
            {
                string color = this.Color;
                // The match is case-sensitive, and every other name, including Gray, counts as a
                // spot plane.
                if (color == "Cyan" || color == "Magenta" || color == "Yellow" || color == "Black")
                    return false;
                else
                    return true;
            }
        }

        public bool IsGrayMode { get { return SpotName == "Gray"; } }

        protected Resource DotPageRes()
        {
            // Single throws unless exactly one parent dependency exists.
            return DBRow.Depend_Parents.Single().Resource_Parent;
        }

        public DotFilePage DotPage
        {
            get
            {
                return new DotFilePage(DotPageRes());
            }
            set
            {
                DBRow.UpdateDepend(DBRow.Depend_Parents.FirstOrDefault(), value);
            }
        }

        public override void SetInfo(DotFileInfo info)
        {
            base.SetInfo(info);
            // Version follows the file's last-write time on disk rather than the current clock.
            Version = LastUpdate;
        }

        /// <summary>
        /// 点文件所出自的 PDF 文件: 其工艺 JDF 输入中名称见于点文件名的那个(否则第一个)
        /// </summary>
        public string PdfFileNameInfo
        {
            get
            {
                var jdf = new XmlDocument();
                // The JDF is named by ProcID as eight lowercase hex digits, so 255 gives
                // 000000ff.jdf.
                jdf.Load(string.Format(@"{0}\{1:x8}.jdf", SolvoVio.Instance.JobRoot, CopyInfo().ProcID));
                var files = jdf.SelectNodes(".//RunList[@ID='in_Page']//FileSpec").Cast<XmlElement>().Select(o => o.GetAttribute("FileName")).ToList();
                // Null when the run list has no FileSpec at all.
                return files.FirstOrDefault(o => FileName.Contains(Path.GetFileNameWithoutExtension(o))) ?? files.FirstOrDefault();
            }
        }

        public string ResPrefix { get { return DotPageResName(); } }

        public string DotPageResName()
        {
            return BuildPageName(PathName, Color);
        }

        public static DotFile ParseDotFile(XmlElement processEle)
        {
            return null;
        }

        public DateTime LastUpdate
        {
            get { return FileLastWrite(PathName); }
        }

        string resolution;
        public string Resolution
        {
            get
            {
                return resolution;
            }

            set
            {
                resolution = value;
            }
        }
    }
}
