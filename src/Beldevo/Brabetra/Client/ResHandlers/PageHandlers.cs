/*
 * Supplies resource-info behaviour for page resources and registers it when the extension loads.
 * ExtMain hands InitCall a registration step that looks up the keyed packager of
 * IResourceInfoHandler. That step registers one shared InfoHandler for PageFile and TrapFile and
 * an InfoHandler2 for PageFileAux. InfoHandler builds a PagePDFDetail from a page's copied info
 * and extension entries, reports the page as its own parent with no children, and sorts pages by
 * label, time or a composite page-type key. InfoHandler2 differs only in returning the page's PDF
 * file as parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.ResHandlers
{
    [ElecrocExtension]
    class PageHandlers
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The step returns false while the keyed handler packager is not found, and true once
            // the handlers are added.
            Beldevo.Brabetra.ExtPoint.InitCall(() =>
            {
                var hander = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>();
                if (hander == null) return false;
                var h = new InfoHandler();
                hander.Register(ResType.PageFile, h);
                hander.Register(ResType.TrapFile, h);
                hander.Register(ResType.PageFileAux, new InfoHandler2());
                return true;
            });
        }

        class InfoHandler : IResourceInfoHandler
        {
            public ResInfoDetail DetailInfo(IResource res)
            {
                PageFile source = (PageFile)res;
                PagePDFInfo info = source.CopyInfo();
                PageTypeInfo pageTypeInfo = info.TypeInfo;

                // PartName and ReplacedByName are optional extension entries, defaulting to an
                // empty string and null respectively.
                string strPart = info.ExtInfos.ContainsKey(ExtInfoKey.PartName.ToString()) ?
                                info.ExtInfos[ExtInfoKey.PartName.ToString()].ToString() : "";

                string replacedByName = null;
                var ext = info.ExtInfos;
                if (ext.ContainsKey(ExtInfoKey.ReplacedByName.ToString()))
                    replacedByName = ext[ExtInfoKey.ReplacedByName.ToString()].ToString();

                // Creep defaults to 1 and otherwise must parse as an int, or int.Parse throws.
                int creep = 1;
                if (ext.ContainsKey(ExtInfoKey.Creep.ToString()))
                    creep = int.Parse(ext[ExtInfoKey.Creep.ToString()].ToString());


                return new PagePDFDetail()
                {
                    PathName = source.PathName,                 // 文件全路径名

                    PageNo = source.PageNo,                     // PDf内页码
                    OrgPageNo = source.Label.OrgPageNo,         // PDF原始页码

                    TypeCode = pageTypeInfo.PageType,           // 页类型
                    TypePageNo = pageTypeInfo.TypePageNo,       // 页类型页码
                    PageFlags = (int)pageTypeInfo.Flags,        // 页属性

                    SrcFileName = source.Label.Title,           // 来源文件名
                    PartName = strPart,                         // PDF书帖文件名
                    ReplacedByName = replacedByName,            // 被替换后的文件名

                    ColorMode = info.ColorMode,                 // 色彩模式
                    Creep = creep,                              // 补偿量

                };
            }

            public IResource Parent(IResource res)
            {
                return res;
            }

            public IEnumerable<IResource> Children(IResource res)
            {
                return Enumerable.Empty<IResource>();
            }

            /// <summary>
            /// Name sorts by page label, Time uses the default time ordering, and CustomPageType
            /// sorts by a TypedName key; any other sort type returns the input unchanged.
            /// </summary>
            public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent)
                where T : IResSortBox
            {
                switch (type)
                {
                    case ResSortType.Name:
                        return res.OrderBy(o => ((PageFile)o.Resource).Label, descent);
                    case ResSortType.Time:
                        return res.OrderByTimeDef(descent);

                    case ResSortType.CustomPageType:
                        return res.OrderBy(o =>
                        {
                            var r = (PageFile)o.Resource;
                            return new TypedName
                            {
                                Label = r.Label,
                                TypeInfo = r.CopyInfo().TypeInfo
                            };
                        }, descent);

                    default:
                        return res;
                }
            }

            /// <summary>
            /// Orders by title ignoring case, then by page type info, then by original page number;
            /// titles "A.pdf" and "a.PDF" tie, and OrgPageNo 3 against 5 gives -2, so page 3 sorts
            /// first in ascending order.
            /// </summary>
            class TypedName : IComparable<TypedName>
            {
                public PagePDFLabel Label { get; set; }
                public PageTypeInfo TypeInfo { get; set; }

                public int CompareTo(TypedName other)
                {
                    int res = string.Compare(
                        Label.Title, other.Label.Title, StringComparison.OrdinalIgnoreCase);
                    if (res != 0) return res;

                    res = TypeInfo.CompareTo(other.TypeInfo);
                    if (res != 0) return res;

                    return Label.OrgPageNo - other.Label.OrgPageNo;
                }
            }
        }

        /// <summary>
        /// Because the class lists IResourceInfoHandler again, calls through that interface reach
        /// the hiding Parent here, while calls through an InfoHandler reference still get the base
        /// version that returns the resource itself.
        /// </summary>
        class InfoHandler2 : InfoHandler, IResourceInfoHandler
        {
            public new IResource Parent(IResource res)
            {
                return ((PageFile)res).PDFFile;
            }
        }
    }
}
