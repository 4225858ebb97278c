/*
 * Turns surface resources into a JDF imposition layout and reads them back, and at extension load
 * registers a surface preview service and arranges for the JDF handler to be registered. WriteJDF
 * groups surfaces by parsed name into Signature elements, creates Sheet elements on demand and
 * appends one Surface element per resource. For each surface it writes ContentObject entries whose
 * Ord is the index of the matching LayoutElement (file name and page), adding a new entry when
 * none matches. It then writes MarkObject entries numbered after the existing InputMark children.
 * ReadJDF pulls the naming format and proof-line flag from the auto-imposition parameters and
 * hands the rest to SurfaceHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using System.Xml;
using Beldevo.Brabetra.Stock;
using System;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra;
using System.IO;
using Beldevo.Brabetra.Process;
namespace Beldevo.Brabetra.Jdf.Accessor
{
    [Beldevo.Brabetra.ElecrocExtension]
    class SurfaceAccessor
    {
        /// <summary>
        /// Registers a new SurfaceService under ISurfaceService and subscribes InitJDFHandler to
        /// ServerInitEventArgs, so the JDF handler is registered later, when the server
        /// initialises.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<ISurfaceService>(new SurfaceService());
            hub.Connect<ServerInitEventArgs>(JDFHandler.InitJDFHandler);
        }

        public class JDFHandler : ResourceAccessor, IReadImposeOutput
        {
            /// <summary>
            /// 设置占位对象的占位参数
            /// </summary>
            private void SetPlaceObject(XmlElement e, int ord, PlaceObj p)
            {
                // Copies the object's clip box and CTM strings as they are; Ord is written as an
                // XML integer string.
                e.SetAttribute("ClipBox", p.ClipBox);
                e.SetAttribute("Ord", XmlConvert.ToString(ord));
                e.SetAttribute("CTM", p.CTM);
            }

            /// <summary>
            /// 设置空占位对象的占位参数
            /// </summary>
            private void SetEmptyObject(XmlElement e, int ord)
            {
                // A zero clip box with the identity matrix places nothing, which suits a surface
                // that has no page.
                e.SetAttribute("ClipBox", "0 0 0 0");
                e.SetAttribute("Ord", XmlConvert.ToString(ord));
                e.SetAttribute("CTM", "1 0 0 1 0 0");
            }

            public override void WriteJDF(System.Xml.XmlElement doc, System.Collections.Generic.IEnumerable<Stock.IResource> res)
            {
                var jobBag = new JdfXML(doc);
                var qs = from o in res.Cast<Surface>()
                         select new { Face = o, Name = o.ParseName() };
                // Groups are formed with the SurfaceGroupBySig comparer, so each group becomes one
                // Signature named by its key's SigNo.
                var groupBySig = qs.GroupBy(o => o.Name, SurfaceGroupBySig.Value);

                foreach (var bsig in groupBySig)
                {
                    //拼版输入结构
                    var inSigElem = jobBag.InputLayout;
                    //signature就是一个拼版的格式
                    var signatureElem = inSigElem.OwnerDocument.CreateElement("Signature");
                    signatureElem.SetAttribute("Name", bsig.Key.SigNo.ToString());

                    //bsig的集合中包含与该bsig数据
                    foreach (var spreadSheet in bsig.Select(o => o.Face))
                    {
                        var surfaceInfo = spreadSheet.CopyInfo();
                        //创建sheet
                        var sheetEle = (XmlElement)signatureElem.SelectSingleNode(string.Format("Sheet[@Name=\"{0}\"]", surfaceInfo.SheetNo));
                        if (sheetEle == null)
                        {
                            sheetEle = inSigElem.OwnerDocument.CreateElement("Sheet");
                            sheetEle.SetAttribute("Name", surfaceInfo.SheetNo.ToString());
                            sheetEle.SetAttribute("LockOrigins", "false");
                            signatureElem.AppendChild(sheetEle);
                        }

                        var surfaceEle = inSigElem.OwnerDocument.CreateElement("Surface");
                        sheetEle.AppendChild(surfaceEle);
                        surfaceEle.SetAttribute("Side", surfaceInfo.Side);
                        surfaceEle.SetAttribute("SurfaceContentsBox", surfaceInfo.BBox);
                        surfaceEle.SetAttribute("Name", surfaceInfo.DisplayName);
                        surfaceEle.SetAttribute("ResID", spreadSheet.ID.ToString());
                        // Boolean flags are written as lowercase "true" or "false" strings.
                        if (surfaceInfo.EnableProofLine)
                        {
                            surfaceEle.SetAttribute("EnableProofLine", "true");
                        }
                        else
                        {
                            surfaceEle.SetAttribute("EnableProofLine", "false");
                        }
                        if (surfaceInfo.EnableRename)
                        {
                            surfaceEle.SetAttribute("EnableRename", "true");
                        }
                        else
                        {
                            surfaceEle.SetAttribute("EnableRename", "false");
                        }


                        // Each non-mark object becomes a ContentObject; the LayoutElement list is
                        // selected anew for every object.
                        foreach (var o in surfaceInfo.Objs.Where(o => !o.isMark))
                        {
                            var po = o;
                            var po1 = surfaceEle.OwnerDocument.CreateElement("ContentObject");
                            //SelectNodes：选取符合XPath的节点列表
                            //InputDoc.SelectNodes根据条件选择layoutelement获得列表
                            var nodes = jobBag.InputDoc.SelectNodes(".//LayoutElement");
                            // ord counts the LayoutElements passed before a match. With three
                            // nodes and a match on the second, ord is 1; with no match the loop
                            // ends at ord 3, equal to nodes.Count.
                            var ord = 0;

                            foreach (XmlElement n in nodes)
                            {
                                var surEle = n;
                                var fileSpec = (XmlElement)surEle.SelectSingleNode("FileSpec");
                                var page = surEle.GetAttribute("FZ_PageNo");
                                int pg;
                                // A missing or non-numeric FZ_PageNo counts as page 1.
                                if (!int.TryParse(page, out pg))
                                {
                                    pg = 1;
                                }
                                //文件路径
                                var file = fileSpec.GetAttribute("FileName");
                                // A match needs both the FileSpec file name and the page number to
                                // equal the object's.
                                if (file == po.PathName && pg == po.PageNo)
                                {
                                    SetPlaceObject(po1, ord, po);
                                    break;
                                }
                                ord++;
                            }
                            //没找到
                            if (ord == nodes.Count) SetPlaceObject(po1, ord, po);

                            surfaceEle.AppendChild(po1);

                            // Only unmatched objects add an entry to InputDoc, carrying the
                            // object's page number and bounding box as ClipPath.
                            if (ord == nodes.Count)
                            {
                                //是新加入的资源
                                var fileSpecEle = CreateElement(jobBag.InputDoc, po.PathName, po.Separation);
                                fileSpecEle.SetAttribute("FZ_PageNo", XmlConvert.ToString(po.PageNo));
                                fileSpecEle.SetAttribute("ClipPath", po.BBoxString());
                                System.Diagnostics.Debug.WriteLine("Elecroc.Jdf: WriteJDF: ClipPath :" + po.BBoxString());
                            }
                        }

                        //缺页补空
                        //没有版面，相当于缺页
                        if (!surfaceInfo.Objs.Any(o => !o.isMark))
                        {
                            var po1 = surfaceEle.OwnerDocument.CreateElement("ContentObject");
                            var nodes = jobBag.InputDoc.SelectNodes(".//LayoutElement");
                            var ord = 0;

                            foreach (XmlElement n in nodes)
                            {
                                var surEle = n;
                                var fileSpec = (XmlElement)surEle.SelectSingleNode("FileSpec");
                                var page = surEle.GetAttribute("FZ_PageNo");
                                int pg;
                                if (!int.TryParse(page, out pg))
                                {
                                    pg = 1;
                                }
                                //是修改资源 修改CTM ClipBox
                                var file = fileSpec.GetAttribute("FileName");
                                // Only an entry with an empty FileName on page 1 counts as the
                                // blank page.
                                if (file == string.Empty && pg == 1)
                                {
                                    SetEmptyObject(po1, ord);
                                    break;
                                }
                                ord++;
                            }
                            if (ord == nodes.Count) SetEmptyObject(po1, ord);

                            surfaceEle.AppendChild(po1);

                            if (ord == nodes.Count)
                            {
                                var fileSpecEle = CreateElement(jobBag.InputDoc, string.Empty);
                                fileSpecEle.SetAttribute("FZ_PageNo", XmlConvert.ToString(1));
                                fileSpecEle.SetAttribute("ClipPath", "0 0 0 0");
                            }
                        }


                        // Mark ordinals continue from the number of InputMark children before this
                        // surface's marks. With 4 existing children and two marks, they get Ord 4
                        // and 5.
                        var imn = jobBag.InputMark.ChildNodes.Count;
                        foreach (var o in surfaceInfo.Objs.Where(o => o.isMark))
                        {
                            var po = o;
                            var po1 = surfaceEle.OwnerDocument.CreateElement("MarkObject");

                            SetPlaceObject(po1, imn++, po);
                            surfaceEle.AppendChild(po1);

                            // Marks are not matched against existing entries; each one adds a new
                            // element under InputMark.
                            var fileSpecEle = CreateElement(jobBag.InputMark, po.PathName, po.Separation);
                            fileSpecEle.SetAttribute("FZ_PageNo", XmlConvert.ToString(po.PageNo));
                            fileSpecEle.SetAttribute("ClipPath", po.BBoxString());
                        }

                        // The Signature is attached to InputLayout after its first surface is
                        // processed; on later surfaces ParentNode is set, so it is not appended
                        // again.
                        if (signatureElem.ParentNode == null)
                            inSigElem.AppendChild(signatureElem);
                    }
                }
            }

            /// <summary>
            /// Expects FZ_AutoImpositionParams in the resource pool with an FZ_Naming child; its
            /// FZ_NameFormat becomes the caption format used when reading surfaces.
            /// </summary>
            public IEnumerable<IResource> ReadJDF(DBContext ctx, int nodeID, OperResult op)
            {
                var jdfNode = op.JDF;
                var xml = new JdfXML(jdfNode);

                var autoImposition = xml.ResourcePool.SelectSingleNode("FZ_AutoImpositionParams") as XmlElement;
                var namings = autoImposition.SelectSingleNode("FZ_Naming") as XmlElement;
                var sigsCaption = namings.GetAttribute("FZ_NameFormat");

                var proofLine = false;
                // If FZ_ProofLine is missing or not a valid boolean, TryParse leaves proofLine
                // false.
                bool.TryParse(autoImposition.GetAttribute("FZ_ProofLine"), out proofLine);

                return SurfaceHelper.ReadSurfaceInfo(xml, ctx, nodeID, sigsCaption, op, proofLine, false);
            }

            /// <summary>
            /// If the packager service cannot be found yet, the method subscribes itself to Reinit
            /// and returns, so registration is retried on a later initialisation.
            /// </summary>
            public static void InitJDFHandler(object src, ServerInitEventArgs args)
            {
                var packager = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
                if (packager == null)
                {
                    args.Reinit += InitJDFHandler;
                    return;
                }

                // One handler instance serves both roles: the resource handler for the Surface
                // catalog type and the IReadImposeOutput service.
                var handler = new JDFHandler();

                packager.Register((int)XPart.CatalogType.Surface, handler);
                ExtPoint.Services.Register((IReadImposeOutput)handler);
            }
        }
        
        
        /*******************************************************************************************/

        class SurfaceService : ISurfaceService
        {
            /// <summary>
            /// Loads the surface by ID inside a default DBContext, which is disposed on return. The
            /// path is the surface's job layout folder combined with its preview image name.
            /// </summary>
            public string PreviewImage(int resID)
            {
                var path = ExtPoint.Services.Find<ISystemPath>();
                using (var ctx = DBContext.Default())
                {
                    var s = (Surface)ctx.Load(resID);
                    var paths = path.JobLayoutPath(s.JobID());
                    return Path.Combine(paths, s.PrevImgName());
                }
            }
        }
    }
}
