/*
 * Turns a stored imposed surface into a ganging-surface XML file and returns the resource IDs of
 * its content pages. Process loads the surface's placed objects and sorts them. PreSeparation
 * objects become marks: each one is copied into the job layout folder, registered as a new
 * PageFile and given a JPEG preview. All other objects become page or custom-mark placements
 * clipped to their clip boxes. A default template XML is then copied into a per-node
 * GangingSurfaces folder and filled with Surface, Stock, ImposeMark, CustomMark and Page elements.
 * These steps share instance fields, so they must run in the order Process calls them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.Process.Compose.Contract;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// Process fills every field on each call, so the fields hold only the state of the latest
    /// request.
    /// </summary>
    [RequestType(typeof(AnalyseSurface))]
    class AnalyseSurfaceHandler : RequestHandler<AnalyseSurface, RetAnalyseSurface>
    {
        /// <summary>
        /// Template path relative to the server root; CreateMinXml joins the two and copies that
        /// file.
        /// </summary>
        private const string _strDefaultMinXml = @"Resources\ComposeTPL\DefaultSurface.xml";
        /// <summary>
        /// Static, so the server root is looked up once, when the type is first used, and then
        /// shared by every instance.
        /// </summary>
        static string _strServerPath = ExtPoint.Services.Find<ISystemPath>().ServerRoot;

        /// <summary>
        /// A new GUID from ParseObjs; it is both the XML file name and the Surface element's id
        /// attribute.
        /// </summary>
        string _strSurfaceID;
        string _strSurfaceName;
        string _strXmlPathName;
        /// <summary>
        /// Origin of the surface BBox, set in SetTplInfo before any node is filled; it is
        /// subtracted from every XOffset and YOffset written, so positions are relative to the
        /// stock.
        /// </summary>
        float _fXoffset, _fYoffset;
        int _nJobID,_nResID,_nNodeIDInJob;

        /// <summary>
        /// Non-mark objects in surface order, both content pages and custom marks (ResType Other).
        /// </summary>
        List<PageObjInfo> _pageObjList;

        /// <summary>
        /// Set as a side effect by DstJPGSingle while GenPreview runs, and read right afterwards as
        /// the mark's ImagePath.
        /// </summary>
        string _markJpg;
        List<MarkObjInfo> _markObjList;

        /// <summary>
        /// IDs of content pages only: objects that are neither PreSeparation nor Other; returned to
        /// the caller.
        /// </summary>
        List<int> _pageIDList;

        /// <summary>
        /// BBoxes of non-mark objects in surface order; SetPageObjInfo reads it by the same running
        /// index that ParseObjs uses, so both loops must apply the same filter.
        /// </summary>
        List<float[]> _BBoxList;

        /// <summary>
        /// Values written into the Surface's ExtProperties; ImposeNodeID is filled in Process once
        /// the surface row is loaded.
        /// </summary>
        SurfaceExtInfo _surfaceExtInfo;

        /// <summary>
        /// The request's ResID serves both as the resource to load and as the SurfaceID property.
        /// </summary>
        void Init(AnalyseSurface msg)
        {
            _nJobID = msg.JobID;
            _nResID = msg.ResID;
            _nNodeIDInJob = msg.NodeIDInJob;

            _strSurfaceName = msg.SurfaceName;

            _surfaceExtInfo = new SurfaceExtInfo()
            {
                GangingNodeID = msg.NodeID,
                JobID = msg.JobID,
                SurfaceID = msg.ResID,
                SurfaceName = msg.SurfaceName,
                OverrideOriginal = true
            };
        }

        /// <summary>
        /// Result 0 carries the page ID list; any exception anywhere in the chain is caught and
        /// turned into Result 1 with a null list.
        /// </summary>
        public override RetAnalyseSurface Process(AnalyseSurface msg)
        {
            Init(msg);

            // Created before the try block and replaced on every call, so entries from an earlier
            // request never carry over.
            _BBoxList = new List<float[]>();
            try
            {
                SurfaceInfo info;
                // The context is disposed before ParseObjs, which opens its own short-lived
                // contexts for each mark.
                using (DBContext ctx = DBContext.Default())
                {
                    // A resource of another type fails the cast, and the catch below reports that
                    // as Result 1.
                    var surface = (Surface)ResourceExtension.Load(ctx, _nResID);
                    info = surface.CopyInfo();

                    _surfaceExtInfo.ImposeNodeID = surface.DBRow.NodeID;

                    // A null or empty requested name falls back to the surface's DisplayName; this
                    // name goes into the XML, while _surfaceExtInfo keeps the name from the
                    // request.
                    if (_strSurfaceName == null || _strSurfaceName == string.Empty) _strSurfaceName = info.DisplayName;
                    // 排除标记页，剩下所有页的PlaceObject纳入版面布局
                    foreach (var obj in info.Objs)
                    {
                        // This filter must match the one in ParseObjs, or page indexes and BBoxes
                        // would fall out of step.
                        if (obj.Page.ResType != RESPDFType.PreSeparation)
                            _BBoxList.Add(obj.BBox);
                    }
                }
                // ParseObjs must run first because it sets _strSurfaceID, which CreateMinXml needs
                // for the file name; SetTplInfo needs the lists that ParseObjs fills.
                ParseObjs(info);
                CreateMinXml();
                SetTplInfo(info.BBox);

                // With no content pages this is an empty array, not null.
                int[] idList = _pageIDList.ToArray();

                return new RetAnalyseSurface()
                {
                    Result = 0,
                    PageIDList = idList
                };
            }
            catch
            {
                // Files copied and resources created before the failure are not removed here.
                return new RetAnalyseSurface()
                {
                    Result = 1,
                    PageIDList = null
                };
            }
        }

        /// <summary>
        /// Keeps three counters. index counts non-mark objects (to index _BBoxList), nPageNo counts
        /// content pages only, and ord counts every object, so marks and pages share one order. For
        /// objects [Page, PreSep, Other, Page]: page ord 0 PageNo 1; mark ord 1; custom mark ord 2
        /// PageNo 1; page ord 3 PageNo 2.
        /// </summary>
        private void ParseObjs(SurfaceInfo info)
        {
            // A new ID on every call, so analysing the same surface twice writes two separate XML
            // files.
            _strSurfaceID = Guid.NewGuid().ToString();
            _pageObjList = new List<PageObjInfo>();
            _pageIDList = new List<int>();
            int index = 0;
            int nPageNo = 0;
            int ord = 0;
            _markObjList = new List<MarkObjInfo>();
            foreach (var obj in info.Objs)
            {
                if (obj.Page.ResType != RESPDFType.PreSeparation)
                {
                    // A custom mark takes the PageNo of the last content page before it, or 0 when
                    // it comes first.
                    if (obj.Page.ResType != RESPDFType.Other) nPageNo++; 
                    _pageObjList.Add(SetPageObjInfo(obj, index, nPageNo, ord++));
                    index++;
                }
                else
                {
                    SetMarkObjInfo(obj, ord++);
                }
            }
        }


        /// <summary>
        /// Works out where an object sits on the sheet. The CTM's translation and rotation give the
        /// page's footprint, the footprint is cut to the clip box, and the cut result is expressed
        /// in the page's own orientation.
        /// </summary>
        private PageObjInfo SetPageObjInfo(PlaceObj obj,int index,int nPageNo,int ord)
        {
            PageObjInfo PageObj = new PageObjInfo();

            PageObj.PageNo = nPageNo;
            PageObj.IsCustomMark = obj.Page.ResType == RESPDFType.Other;
            if (obj.Page.ResType != RESPDFType.Other) _pageIDList.Add(obj.ResID);

            // The CTM string holds six numbers; a token that fails to parse becomes 0. Fewer than
            // six tokens throws here or below, and Process reports that as Result 1.
            var CTM = obj.CTM.Split(' ')
                    .Select(o => { float f; float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out f); return f; })
                    .ToArray();


            PageObj.ResID = obj.ResID;
            PageObj.ResName = obj.Page.FileName;
            PageObj.Rotate = CalRotate(CTM);
            // Equal to obj.BBox, because _BBoxList was built from the same objects in the same
            // order.
            PageObj.BBox = _BBoxList[index];

            var clipBox = obj.ClipBox.Split(' ')
                        .Select(o => { float f; float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out f); return f; })
                        .ToArray();

            // The CTM's last two numbers are the translation, which is where the page origin lands
            // on the sheet.
            PageObj.XOffset = CTM[4];
            PageObj.YOffset = CTM[5];
            // These are the unrotated page dimensions; they are swapped below for quarter turns.
            PageObj.Width = PageObj.BBox[2] - PageObj.BBox[0];
            PageObj.Height = PageObj.BBox[3] - PageObj.BBox[1];

            float fClipW;
            float fClipH;

            fClipW = clipBox[2] - clipBox[0];
            fClipH = clipBox[3] - clipBox[1];

            //更正 XOffset YOffset 这个地方是为了适应新的版位模型
            if (PageObj.Rotate == 90 || PageObj.Rotate == 270)
            {
                // Swaps width and height without a temporary. With W=100 and H=50: W=150, then
                // H=100, then W=50.
                PageObj.Width = PageObj.Width + PageObj.Height;
                PageObj.Height = PageObj.Width - PageObj.Height;
                PageObj.Width = PageObj.Width - PageObj.Height;
            }
            // Moves the offset to the lower-left corner of the rotated footprint. Take a page with
            // BBox 0 0 100 50, rotated 90 with e=300. Its footprint runs from x=250 to 300, and
            // after the swap Width is 50, so XOffset becomes 250.
            if (PageObj.Rotate == 90)
            {
                PageObj.XOffset -= PageObj.Width;
            }
            if (PageObj.Rotate == 180)
            {
                PageObj.XOffset -= PageObj.Width;
                PageObj.YOffset -= PageObj.Height;
            }
            if (PageObj.Rotate == 270)
            {
                PageObj.YOffset -= PageObj.Height;
            }

            //描述矩形交集的矩形CropRect
            System.Drawing.RectangleF rcClip = new System.Drawing.RectangleF(clipBox[0], clipBox[1], fClipW, fClipH);
            // Footprint of the placed page in sheet coordinates.
            System.Drawing.RectangleF rcCropRect = new System.Drawing.RectangleF(PageObj.XOffset, PageObj.YOffset, PageObj.Width, PageObj.Height);
            
            //计算CropRect与rcClip的交集
            rcCropRect.Intersect(rcClip);


            //保存裁切矩形起始点相对Page右对齐时的偏移
            PageObj.PageXOffset = PageObj.XOffset - rcCropRect.X;
            // Records how far the page origin lies from the cut corner. With footprint x 250..300
            // and clip x 260..400, X is 260, PageXOffset is -10, and Width ends up as 40.
            PageObj.PageYOffset = PageObj.YOffset - rcCropRect.Y;

            //重新以CropRect的起始点为裁切矩形的Xoffset和Yoffset 这相当与裁PlaceObject留下共有的部分
            PageObj.XOffset = rcCropRect.X;
            PageObj.YOffset = rcCropRect.Y;

            //相交的矩形区域的宽度，高度值和版位的宽高是一样的
            if (PageObj.Rotate == 90 || PageObj.Rotate == 270)
            {
                // For quarter turns the cut size and page offsets are swapped back into the page's
                // own axes, undoing the earlier swap.
                PageObj.Width = rcCropRect.Height;
                PageObj.Height = rcCropRect.Width;

                float _fOffset = PageObj.PageXOffset;
                PageObj.PageXOffset = PageObj.PageYOffset;
                PageObj.PageYOffset = _fOffset;
            }
            else
            {
                PageObj.Width = rcCropRect.Width;
                PageObj.Height = rcCropRect.Height;
            }

            //添加排序属性
            PageObj.Ord = ord;
            return PageObj;
        }

        public AnalyseSurfaceHandler()
        {
            
        }
        /// <summary>
        /// A mark is positioned only by its clip box (the CTM is not read). Its resource is a fresh
        /// copy of the mark PDF, not the original.
        /// </summary>
        private void SetMarkObjInfo(PlaceObj obj,int ord)
        {
            string strPathName = string.Empty;
            int nPageID = obj.ResID;
            MarkObjInfo markObj = new MarkObjInfo();
            var clipBox = obj.ClipBox.Split(' ')
                        .Select(o => { float f; float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out f); return f; })
                        .ToArray();

            // CreateMarkRes runs GenPreview, which sets _markJpg, so the ImagePath assignment
            // below must stay after this call.
            markObj.ResID = CreateMarkRes(obj, ref markObj, ref strPathName);
            markObj.XOffset = clipBox[0];
            markObj.YOffset = clipBox[1];
            markObj.Width = clipBox[2] - clipBox[0];
            markObj.Height = clipBox[3] - clipBox[1];
            markObj.ImagePath = _markJpg;
            markObj.PathName = strPathName;
            markObj.Ord = ord;

            // Loads the original page (obj.ResID), not the copy, to read whether it is
            // pre-separated.
            using (DBContext ctx = DBContext.Default())
            {
                PagePDFInfo info = ((PageFile)ResourceExtension.Load(ctx, nPageID)).CopyInfo();
                markObj.IsSeparation = info.isPreSeparated;
            }
            _markObjList.Add(markObj);
        }

        /// <summary>
        /// Picks an unused GUID file name in the job layout folder, keeping the "_proofline.pdf"
        /// suffix when the source path had it. It copies the page PDF there, registers the copy as
        /// a PreSeparation PageFile for the job, and renders its preview. It returns the new
        /// resource ID and hands the copy's path back through strPathName.
        /// </summary>
        int CreateMarkRes(PlaceObj obj,ref MarkObjInfo markObj,ref string strPathName)
        {
            string strDir = SysPathExtension.JobLayoutPath(ExtPoint.Services.Find<ISystemPath>(), _nJobID);
            string strTemp;
            do
            {
                markObj.Guid = Guid.NewGuid().ToString();
                if (obj.PathName.EndsWith("_proofline.pdf")) 
                    strTemp = Path.Combine(strDir, string.Format("{0}_proofline.pdf",markObj.Guid));
                else
                    strTemp = Path.Combine(strDir, string.Format("{0}.PDF", markObj.Guid));
            }
            while (File.Exists(strTemp));

            // Copies obj.Page.PathName, while the name suffix was chosen from obj.PathName.
            File.Copy(obj.Page.PathName, strTemp,true);
            PageFile page = null;

            // ClosePDF runs in the finally block even when reading the PDF or writing to the
            // database fails.
            PageInfoClass adaptor = new PageInfoClass();
            try
            {
                adaptor.OpenPDF(strTemp);
                PagePDFInfo info = adaptor.ConvertInfo(1, 1);

                // page is assigned inside this callback and read after it, so it is only set once
                // the callback has run.
                DBTrans.Snapshot().AutoCommit(ctx =>
                {
                    page = ctx.CreateNew<PageFile>(RESPDFType.PreSeparation, PageFile.BuildName(strTemp, 1));

                    page.SetInfo(info);
                    page.SetJobID(_nJobID);

                    ctx.SubmitChanges();
                });
            }
            finally
            {
                adaptor.ClosePDF();
            }

            // Blocks until the preview is ready and, through DstJPGSingle, sets _markJpg.
            GenPreview(page.PathName);
            strPathName = strTemp;
            return page.ID;
        }

        /// <summary>
        /// Submits the PDF for preview rendering and blocks the calling thread until the work item
        /// completes, with no time limit. The completion check and Wait share one lock with the
        /// Pulse. So a completion that arrives before Wait still wakes the waiter or is seen by the
        /// check.
        /// </summary>
        void GenPreview(string strPdfPath)
        {
            var dst = new Func<string, int, string>(DstJPGSingle);
            IPDFPreview factory = ExtPoint.Services.Find<IPDFPreview>();
            var item = factory.Commit(strPdfPath, 72, dst);

            object wait = new object();
            item.StatusChanged += (o, a) =>
            {
                if (WorkItem.IsCompleted(o))
                {
                    lock (wait)
                    {
                        System.Threading.Monitor.Pulse(wait);
                    }
                }
            };
            lock (wait)
            {
                if (!WorkItem.IsCompleted(item))
                    System.Threading.Monitor.Wait(wait);
            }

        }

        /// <summary>
        /// Output-path callback for the preview. It drops the last four characters (the extension)
        /// and appends "_Pre.jpg", so "abc.PDF" becomes "abc_Pre.jpg". pageNo is ignored, and the
        /// result is also kept in _markJpg.
        /// </summary>
        string DstJPGSingle(string path, int pageNo)
        {
            path = path.Substring(0, path.Length - 4);
            _markJpg = path + "_Pre" + ".jpg";
            return _markJpg;
        }

        /// <summary>
        /// Reads rotation from exact CTM values. [0 -1 1 0] gives 270, any other matrix with a zero
        /// first value gives 90, a first value of -1 gives 180, and anything else gives 0. A scaled
        /// matrix such as [-0.5 0 0 -0.5] therefore counts as 0.
        /// </summary>
        int CalRotate(float[] ctm)
        {
            int nRotate = 0;

            if (ctm[0] == 0)
            {
                if (ctm[1] == -1 && ctm[2] == 1 && ctm[3] == 0)
                    nRotate = 270;
                else
                    nRotate = 90;
            }
            else
            {
                if (ctm[0] == -1)
                    nRotate = 180;
            }
            return nRotate;
        }

        /// <summary>
        /// Overwrites any file of the same name, though the GUID name makes that unlikely.
        /// </summary>
        private void CreateMinXml()
        {
            BuildXmlPathName();

            string strDefXmlPath = Path.Combine(_strServerPath, _strDefaultMinXml);
            //从默认路径下复制一份到拼大版的文件夹下
            File.Copy(strDefXmlPath, _strXmlPathName, true);
        }

        /// <summary>
        /// Builds GangingSurfaces/{NodeIDInJob}/{SurfaceID}.xml under the job folder and creates
        /// the node folder if needed. It depends on _strSurfaceID from ParseObjs.
        /// </summary>
        private void BuildXmlPathName()
        {
            _strXmlPathName = SysPathExtension.JobSubPath(ExtPoint.Services.Find<ISystemPath>(), _nJobID, "GangingSurfaces");
            _strXmlPathName = Path.Combine(_strXmlPathName, _nNodeIDInJob.ToString());

            //当前工单下没有GangingSurfaces这个文件夹则创建
            if (!Directory.Exists(_strXmlPathName)) Directory.CreateDirectory(_strXmlPathName);
            string fileName = string.Format("{0}.xml", _strSurfaceID);
            _strXmlPathName = Path.Combine(_strXmlPathName, fileName);
            
        }

        /// <summary>
        /// Fills the copied template in place. The template must hold Surface, Stock, ImposeMark,
        /// Page and CustomMark elements. ImposeMark, Page and CustomMark must share one parent,
        /// because Page and CustomMark are removed through ImposeMark's parent. Marks come first in
        /// that parent, followed by pages and custom marks in surface order.
        /// </summary>
        private void SetTplInfo(string strBBox)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(_strXmlPathName);

            //设置拼大版实例(Surface)的属性
            XmlElement xePrinter = (XmlElement)xmlDoc.SelectSingleNode(".//Surface");
            xePrinter.SetAttribute("Name", _strSurfaceName);
            xePrinter.SetAttribute("id", _strSurfaceID);
            SurfaceAppendExtProperties(xePrinter);

            var arrBBox = strBBox.Split(' ')
                .Select(o => { float f; float.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out f); return f; }).ToArray();

            // Must be set before the node loops below, which subtract these from every offset.
            _fXoffset = arrBBox[0];
            _fYoffset = arrBBox[1];

            //设置原料的宽高属性。大版位的宽度和原料的宽高是一样的
            XmlElement xeStock = (XmlElement)xmlDoc.SelectSingleNode(".//Stock");
            xeStock.SetAttribute("Width", (arrBBox[2] - arrBBox[0]).ToString(CultureInfo.InvariantCulture));
            xeStock.SetAttribute("Height", (arrBBox[3] - arrBBox[1]).ToString(CultureInfo.InvariantCulture));

            //设置ImposeMark的属性
            XmlNode nodeImposeMark = xmlDoc.SelectSingleNode(".//ImposeMark");
            // Kept as a variable because ImposeMark may be removed below while pages are still
            // appended to this parent.
            XmlNode xmlSVGNode = nodeImposeMark.ParentNode;
            
            // With no marks the template mark is dropped, and the document has no ImposeMark at
            // all.
            if (_markObjList == null || _markObjList.Count < 1)
            {
                xmlSVGNode.RemoveChild(nodeImposeMark);
            }
            else
            {
                // Mark 0 fills the template node itself. Each later mark clones that already
                // filled node, so its clone takes the existing-ExtProperties branch of
                // SetMarkNodeAttr. Clones are inserted before the template, giving the order mark
                // 1, mark 2, ..., mark 0.
                for (int i = 0; i < _markObjList.Count; i++)
                {
                    if (i > 0)
                    {
                        XmlNode markNodeClone = (XmlElement)nodeImposeMark.CloneNode(true);
                        xmlSVGNode.InsertBefore(markNodeClone, nodeImposeMark);
                        SetMarkNodeAttr(markNodeClone, _markObjList[i]);
                    }
                    else SetMarkNodeAttr(nodeImposeMark, _markObjList[i]);
                }
            }

            //设置页面属性 因为一个大版位中要合并多个PlaceObject，所有PageObjInfo中包含PlaceObject的属性。
            XmlNode nodePage = xmlDoc.SelectSingleNode(".//Page");
            // Removed from the tree but still used below as the source for clones.
            xmlSVGNode.RemoveChild(nodePage);

            XmlNode nodeCustomMark = xmlDoc.SelectSingleNode(".//CustomMark");
            xmlSVGNode.RemoveChild(nodeCustomMark);

            for (int i = 0; i < _pageObjList.Count; i++)
            {
                if (_pageObjList[i].IsCustomMark)
                {
                    // Always cloned from the unfilled template, so every custom mark starts from
                    // the same content.
                    XmlNode xeCustomMarkNode = (XmlElement)nodeCustomMark.CloneNode(true);
                    xmlSVGNode.AppendChild(xeCustomMarkNode);
                    
                    SetCustomMarkNodeAttr(xeCustomMarkNode, _pageObjList[i]);                  
                }
                else
                {
                    // nodePage now points to the clone, so each following page clones the previous
                    // filled page, and from the second page on the ExtProperties update branch
                    // runs.
                    nodePage = (XmlElement)nodePage.CloneNode(true);
                    xmlSVGNode.AppendChild(nodePage);

                    SetPageNodeAttr(nodePage, _pageObjList[i]);
                }
            }

            // Saves over the same file that was loaded.
            xmlDoc.Save(_strXmlPathName);
        }


        /// <summary>
        /// Adds the extension properties only when the Surface has no ExtProperties among its
        /// descendants. Integer values are written as they are, and the name is XML-escaped. The
        /// block is added by rebuilding InnerXml, which re-parses the element's children.
        /// </summary>
        void SurfaceAppendExtProperties(XmlNode surface)
        {
            if (surface.SelectSingleNode(".//ExtProperties") == null)
            {
                StringBuilder xmlExtends = new StringBuilder(500);
                xmlExtends.Append("<ExtProperties id=\"");
                xmlExtends.Append(Guid.NewGuid().ToString());
                xmlExtends.Append("\" >");

                xmlExtends.Append("<Property Name=\"GangingNodeID\" Type=\"Integer\" Value=\"");
                xmlExtends.Append(_surfaceExtInfo.GangingNodeID.ToString());
                xmlExtends.Append("\" />");

                xmlExtends.Append("<Property Name=\"ImposeNodeID\" Type=\"Integer\" Value=\"");
                xmlExtends.Append(_surfaceExtInfo.ImposeNodeID.ToString());
                xmlExtends.Append("\" />");

                xmlExtends.Append("<Property Name=\"JobID\" Type=\"Integer\" Value=\"");
                xmlExtends.Append(_surfaceExtInfo.JobID.ToString());
                xmlExtends.Append("\" />");

                xmlExtends.Append("<Property Name=\"SurfaceID\" Type=\"Integer\" Value=\"");
                xmlExtends.Append(_surfaceExtInfo.SurfaceID.ToString());
                xmlExtends.Append("\" />");

                xmlExtends.Append("<Property Name=\"SurfaceName\" Type=\"String\" Value=\"");
                xmlExtends.Append(System.Security.SecurityElement.Escape(_strSurfaceName));
                xmlExtends.Append("\" />");

                xmlExtends.Append("<Property Name=\"OverrideOriginal\" Type=\"Boolean\" Value=\"");
                xmlExtends.Append(_surfaceExtInfo.OverrideOriginal.ToString().ToLower());
                xmlExtends.Append("\" />");


                xmlExtends.Append("</ExtProperties>");

                surface.InnerXml = surface.InnerXml + xmlExtends;
            }
        }

        /// <summary>
        /// Offsets are relative to the surface origin and use seven decimals, so an XOffset of 36
        /// with origin 0 becomes "36.0000000". ProofLine reads the copied path, which ends in
        /// "_proofline.pdf" only when CreateMarkRes kept that suffix.
        /// </summary>
        private void SetMarkNodeAttr(XmlNode markNode, MarkObjInfo info)
        {
            ((XmlElement)markNode).SetAttribute("id", info.Guid);

            XmlNode nodeXoffset = markNode.SelectSingleNode(".//XOffset//FixedValue");
            ((XmlElement)nodeXoffset).SetAttribute("Value", (info.XOffset - _fXoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeYoffset = markNode.SelectSingleNode(".//YOffset//FixedValue");
            ((XmlElement)nodeYoffset).SetAttribute("Value", (info.YOffset - _fYoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeJobResource = markNode.SelectSingleNode(".//JobResource");
            ((XmlElement)nodeJobResource).SetAttribute("MarkID", info.ResID.ToString());
            ((XmlElement)nodeJobResource).SetAttribute("ImagePath", info.ImagePath);
            ((XmlElement)nodeJobResource).SetAttribute("MarkName", info.PathName);
            ((XmlElement)nodeJobResource).SetAttribute("Width", info.Width.ToString(CultureInfo.InvariantCulture));
            ((XmlElement)nodeJobResource).SetAttribute("Height", info.Height.ToString(CultureInfo.InvariantCulture));
            ((XmlElement)nodeJobResource).SetAttribute("PreSeparation", info.IsSeparation.ToString().ToLower());

            // The first filled node gets a new block. Later clones already have one, so only its
            // id and values are updated.
            if (markNode.SelectSingleNode(".//ExtProperties") == null)
            {
                StringBuilder extentProperties = new StringBuilder(500);
                extentProperties.Append("<ExtProperties id=\"");
                extentProperties.Append(Guid.NewGuid().ToString());
                extentProperties.Append("\" >");
                extentProperties.Append("<Property Name=\"Ord\" Type=\"Integer\" Value=\"");
                extentProperties.Append(info.Ord.ToString());
                extentProperties.Append("\" />");
                if (info.PathName.EndsWith("_proofline.pdf")) extentProperties.Append("<Property Name=\"ProofLine\" Type=\"Boolean\" Value=\"true");
                else extentProperties.Append("<Property Name=\"ProofLine\" Type=\"Boolean\" Value=\"false");
                extentProperties.Append("\" /></ExtProperties>");
                markNode.InnerXml = markNode.InnerXml + extentProperties;
            }
            else
            {
                XmlNode nodeExtProperties = markNode.SelectSingleNode(".//ExtProperties");
                ((XmlElement)nodeExtProperties).SetAttribute("id", Guid.NewGuid().ToString());
                // The update branch finds the Ord and ProofLine properties by name, so an existing
                // block must contain both.
                XmlNode nodeOrd = markNode.SelectSingleNode(".//ExtProperties//Property[@Name = 'Ord']");
                ((XmlElement)nodeOrd).SetAttribute("Value", info.Ord.ToString());
                XmlNode nodeShowProofLine = markNode.SelectSingleNode(".//ExtProperties//Property[@Name = 'ProofLine']");
                if (info.PathName.EndsWith("_proofline.pdf")) ((XmlElement)nodeShowProofLine).SetAttribute("Value", "true");
                else ((XmlElement)nodeShowProofLine).SetAttribute("Value", "false");
            }
        }

        /// <summary>
        /// Writes a custom mark using the same offset rules as pages. Rotation becomes "R0", "R90",
        /// "R180" or "R270", and CrossLength takes the cut width.
        /// </summary>
        private void SetCustomMarkNodeAttr(XmlNode node, PageObjInfo info)
        {
            ((XmlElement)node).SetAttribute("id", Guid.NewGuid().ToString());
            ((XmlElement)node).SetAttribute("Rotation", string.Format("R{0}", info.Rotate));

            XmlNode nodeXoffset = node.SelectSingleNode(".//XOffset//FixedValue");
            ((XmlElement)nodeXoffset).SetAttribute("Value", (info.XOffset - _fXoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeYoffset = node.SelectSingleNode(".//YOffset//FixedValue");
            ((XmlElement)nodeYoffset).SetAttribute("Value", (info.YOffset - _fYoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeCross = node.SelectSingleNode(".//CrossLength//FixedValue");
            ((XmlElement)nodeCross).SetAttribute("Value", info.Width.ToString(CultureInfo.InvariantCulture));

            XmlNode nodeJobResource = node.SelectSingleNode(".//JobResource");
            ((XmlElement)nodeJobResource).SetAttribute("MarkID", info.ResID.ToString());
            ((XmlElement)nodeJobResource).SetAttribute("MarkName", info.ResName);

            if (node.SelectSingleNode(".//ExtProperties") == null)
            {
                StringBuilder extentProperties = new StringBuilder(500);
                extentProperties.Append("<ExtProperties id=\"");
                extentProperties.Append(Guid.NewGuid().ToString());
                extentProperties.Append("\" >");
                extentProperties.Append("<Property Name=\"Ord\" Type=\"Integer\" Value=\"");
                extentProperties.Append(info.Ord.ToString());
                extentProperties.Append("\" /></ExtProperties>");
                node.InnerXml = node.InnerXml + extentProperties;
            }
            else
            {
                XmlNode nodeExtProperties = node.SelectSingleNode(".//ExtProperties");
                ((XmlElement)nodeExtProperties).SetAttribute("id", Guid.NewGuid().ToString());
                // Here the first Property is taken without checking its Name.
                XmlNode nodeOrd = node.SelectSingleNode(".//ExtProperties//Property");
                ((XmlElement)nodeOrd).SetAttribute("Value", info.Ord.ToString());
            }

        }

        /// <summary>
        /// Each page gets a new GUID id that both its front and back content point to through
        /// Parent/Page idref. Only the front content receives size, offsets, anchor and placement.
        /// </summary>
        private void SetPageNodeAttr(XmlNode pageNode, PageObjInfo info)
        {
            string strPageID = Guid.NewGuid().ToString();

            ((XmlElement)pageNode).SetAttribute("id", strPageID);
            ((XmlElement)pageNode).SetAttribute("Rotation", string.Format("R{0}", info.Rotate));

            XmlNode nodeXoffset = pageNode.SelectSingleNode(".//XOffset//FixedValue");
            ((XmlElement)nodeXoffset).SetAttribute("Value", (info.XOffset - _fXoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeYoffset = pageNode.SelectSingleNode(".//YOffset//FixedValue");
            ((XmlElement)nodeYoffset).SetAttribute("Value", (info.YOffset - _fYoffset).ToString("f7", CultureInfo.InvariantCulture));

            XmlNode nodeWidth = pageNode.SelectSingleNode(".//Width//FixedValue");
            ((XmlElement)nodeWidth).SetAttribute("Value", info.Width.ToString(CultureInfo.InvariantCulture));

            XmlNode nodeHeight = pageNode.SelectSingleNode(".//Height//FixedValue");
            ((XmlElement)nodeHeight).SetAttribute("Value", info.Height.ToString(CultureInfo.InvariantCulture));

            XmlNode nodeFrontPagecontent = pageNode.SelectSingleNode(".//FrontPageContent");
            ((XmlElement)nodeFrontPagecontent).SetAttribute("PageNo", info.PageNo.ToString());

            //这部分特别关键 它决定了一个位置绘制的参考点用什么
            SetAnchorPoint(info.Rotate, (XmlElement)nodeFrontPagecontent);

            // Written with the default float format, unlike the seven-decimal sheet offsets.
            XmlNode nodeFXOffset = nodeFrontPagecontent.SelectSingleNode(".//XOffset//FixedValue");
            //这里的PageXOffset是相对于右上角的PageOffset
            ((XmlElement)nodeFXOffset).SetAttribute("Value", info.PageXOffset.ToString(CultureInfo.InvariantCulture));
            

            XmlNode nodeFYOffset = nodeFrontPagecontent.SelectSingleNode(".//YOffset//FixedValue");
            //这里的PageYOffset是相对于右上角的PageOffset
            ((XmlElement)nodeFYOffset).SetAttribute("Value", info.PageYOffset.ToString(CultureInfo.InvariantCulture));

            XmlNode nodeFGPage = nodeFrontPagecontent.SelectSingleNode(".//Parent//Page");
            ((XmlElement)nodeFGPage).SetAttribute("idref", strPageID);

            XmlNode nodeBackPagecontent = pageNode.SelectSingleNode(".//BackPageContent");
            
            XmlNode nodeBGPage = nodeBackPagecontent.SelectSingleNode(".//Parent//Page");
            ((XmlElement)nodeBGPage).SetAttribute("idref", strPageID);

            // ClipWidth and ClipHeight take the BBox's third and fourth numbers as they stand.
            XmlNode nodePagePlacement = nodeFrontPagecontent.SelectSingleNode(".//PagePlacement");
            ((XmlElement)nodePagePlacement).SetAttribute("ClipX", info.BBox[0].ToString(CultureInfo.InvariantCulture));
            ((XmlElement)nodePagePlacement).SetAttribute("ClipY", info.BBox[1].ToString(CultureInfo.InvariantCulture));
            ((XmlElement)nodePagePlacement).SetAttribute("ClipWidth", info.BBox[2].ToString(CultureInfo.InvariantCulture));
            ((XmlElement)nodePagePlacement).SetAttribute("ClipHeight", info.BBox[3].ToString(CultureInfo.InvariantCulture));

            XmlElement nodeJobResource = (XmlElement)nodePagePlacement.SelectSingleNode(".//JobResource");
            nodeJobResource.SetAttribute("ResID", info.ResID.ToString());
            nodeJobResource.SetAttribute("ResName", info.ResName);

            // Front and back content each get their own ExtProperties, both with the same Ord.
            if (nodeFrontPagecontent.SelectSingleNode(".//ExtProperties") == null)
            {
                StringBuilder extentProperties = new StringBuilder(500);
                extentProperties.Append("<ExtProperties id=\"");
                extentProperties.Append(Guid.NewGuid().ToString());
                extentProperties.Append("\" >");
                extentProperties.Append("<Property Name=\"Ord\" Type=\"Integer\" Value=\"");
                extentProperties.Append(info.Ord.ToString());
                extentProperties.Append("\" /></ExtProperties>");
                nodeFrontPagecontent.InnerXml = nodeFrontPagecontent.InnerXml + extentProperties;
            }
            else
            {
                XmlNode nodeExtProperties = nodeFrontPagecontent.SelectSingleNode(".//ExtProperties");
                ((XmlElement)nodeExtProperties).SetAttribute("id", Guid.NewGuid().ToString());
                XmlNode nodeOrd = nodeFrontPagecontent.SelectSingleNode(".//ExtProperties//Property");
                ((XmlElement)nodeOrd).SetAttribute("Value", info.Ord.ToString());
            }

            if (nodeBackPagecontent.SelectSingleNode(".//ExtProperties") == null)
            {
                StringBuilder extentProperties = new StringBuilder(500);
                extentProperties.Append("<ExtProperties id=\"");
                extentProperties.Append(Guid.NewGuid().ToString());
                extentProperties.Append("\" >");
                extentProperties.Append("<Property Name=\"Ord\" Type=\"Integer\" Value=\"");
                extentProperties.Append(info.Ord.ToString());
                extentProperties.Append("\" /></ExtProperties>");
                nodeBackPagecontent.InnerXml = nodeBackPagecontent.InnerXml + extentProperties;
            }
            else
            {
                XmlNode nodeExtProperties = nodeBackPagecontent.SelectSingleNode(".//ExtProperties");
                ((XmlElement)nodeExtProperties).SetAttribute("id", Guid.NewGuid().ToString());
                XmlNode nodeOrd = nodeBackPagecontent.SelectSingleNode(".//ExtProperties//Property");
                ((XmlElement)nodeOrd).SetAttribute("Value", info.Ord.ToString());
            }
        }

        /// <summary>
        /// Maps the rotation to a matching element and parent anchor: 90 gives TOP_LEFT, 180
        /// TOP_RIGHT, 270 BOTTOM_RIGHT, and any other value, including 0, BOTTOM_LEFT.
        /// </summary>
        void SetAnchorPoint(int nRotate, XmlElement xmlFrontPagenode)
        {
            if (nRotate == 90)
            {
                xmlFrontPagenode.SetAttribute("ElementAnchorPoint", "TOP_LEFT");
                xmlFrontPagenode.SetAttribute("ParentAnchorPoint", "TOP_LEFT");
            }
            else if (nRotate == 180)
            {
                xmlFrontPagenode.SetAttribute("ElementAnchorPoint", "TOP_RIGHT");
                xmlFrontPagenode.SetAttribute("ParentAnchorPoint", "TOP_RIGHT");
            }
            else if (nRotate == 270)
            {
                xmlFrontPagenode.SetAttribute("ElementAnchorPoint", "BOTTOM_RIGHT");
                xmlFrontPagenode.SetAttribute("ParentAnchorPoint", "BOTTOM_RIGHT");
            }
            else
            {
                xmlFrontPagenode.SetAttribute("ElementAnchorPoint", "BOTTOM_LEFT");
                xmlFrontPagenode.SetAttribute("ParentAnchorPoint", "BOTTOM_LEFT");
            }
        }

    }


}
