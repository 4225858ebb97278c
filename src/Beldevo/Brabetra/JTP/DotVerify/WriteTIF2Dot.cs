/*
 * Writes dot-verification data for sheets a RIP job has rendered to TIFF plates, and assembles
 * verified PDFs from the collected plate hashes. Init builds an instance and registers a callback
 * with the product's OrderedFinish, so the instance lives on inside that closure. Each finished
 * item either cleans up after a failed render or records DotFile screen and spot data for its
 * plates. The final callback turns the shared HashStore dictionary into verify PDFs and registers
 * them as resources. It then hands the collected resource IDs in _outRes to the next workflow
 * node.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Verify;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.PDF;
using Beldevo.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP.Ticket;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    internal class WriteTIF2Dot
    {
        /// <summary>
        /// Directory of the first plate file seen by GenOutputTIF; it stays empty until then and is
        /// later passed to AddDotVerifyInfo2Page when codes are embedded.
        /// </summary>
        string _strTiffPath = string.Empty;
        IExecItem _input;
        OperItem _oper;
        IDocAdapter _product;
        HashStore _hashStore;
        /// <summary>
        /// Resource IDs of the verify PDFs or pages created in GenVerifyPDF, passed to
        /// CommitHelper.FlowNext in the final callback.
        /// </summary>
        List<int> _outRes = new List<int>();
        /// <summary>
        /// Per-source-path RIP information, loaded only when HashStore.IsDotVerify is set;
        /// otherwise it stays null and _dict comes from the step's RIP parameters.
        /// </summary>
        Dictionary<string, InfoStore> _Allinfo;
        RipDict _dict;
        IDictionary _stepParam;
        ResInList _resIn;
        Dictionary<string, RIP.SpotPolicy> _spotRule;
        /// <summary>
        /// These three flags come from the ScreeningParams attributes in InitCommonInfo and decide
        /// whether SetSheetScreen keeps the step's dot type, frequency and angle.
        /// </summary>
        bool _bOverrideJobDotType;
        bool _bOverrideJobFreq;
        bool _bOverrideJobAngle;
        private string _strAntiCure;

        /// <summary>
        /// Maps an index in the divided input back to the sheet face it came from, so the page path
        /// and page number can be read for that item.
        /// </summary>
        ISheetFace FaceAt(int inx)
        {
            IDividedInput input = (IDividedInput) _input.Input;
            IDividedWorkItem wi = input.Divided[inx];
            IDocItem item = (IDocItem) wi.Origin;
            return (ISheetFace)item.ItemData;
        }
        /// <summary>
        /// Static entry point; the instance is not returned, and it stays reachable through the
        /// OrderedFinish callback registered in InitCommon.
        /// </summary>
        public static void Init(IExecItem input, IDocAdapter product)
        {
            WriteTIF2Dot writetif2dot = new WriteTIF2Dot();
            writetif2dot.InitCommon(input, product);
        }
        /// <summary>
        /// InitCommonInfo must run first because the callback reads _oper, _resIn and _hashStore.
        /// </summary>
        void InitCommon(IExecItem input, IDocAdapter product)
        {
            InitCommonInfo(input, product);
            product.OrderedFinish((o, inx) => {
                // A negative index is handled as the completion call: verify PDFs are built, the
                // results are passed on to the next node, and the operation is completed.
                if (inx < 0)
                {
                    if(_oper !=null)
                    {
                        int result = (int)_oper.ProcID;
                        // If GenVerifyPDF reports any failure, the output result becomes -1 and
                        // the status becomes Failed, overriding the input's own status.
                        int resOut = (int)JTP.Extension.OperResult(_input);
                        ItemStatus stutus = input.Status;

                        if (!GenVerifyPDF())
                        {
                            resOut = -1;
                            stutus = ItemStatus.Failed;
                        }
                        CommitHelper.FlowNext(_oper.NodeRowID, result, resOut, _outRes);
                        _oper.Oper.Complete(stutus);
                    }
                    return;
                }
                if (o[inx] is BlankItem)
                {
                    return;
                }
                // The input resource for this item is marked as the latest one on the operation's
                // node before any cleanup or output.
                DBExtension.AutoSubmit(DBTrans.Snapshot(), db => {
                    IResource res = db.TryLoad(_resIn.ResIn[inx]);
                    if (res != null)
                    {
                        INode node = db.LoadNode(_oper.NodeRowID);
                        INodeProcess2 process = node.Service<INodeProcess2>();
                        process.MarkLatest(res);
                    }
                });
                // Failed or blocked items have their hash entry and plate files removed and are
                // not processed further.
                if(ClearResource(input, inx, o))
                {
                    return;
                }
                // Items with no hash entry are skipped, unless the run is in dot-verify mode.
                if (IsDotNotExist(inx) && !_hashStore.IsDotVerify)
                {
                    return;
                }
                GenEMP(o, inx);
            });
        }

        /// <summary>
        /// Cleanup for a divided item whose status has the Failed or Blocked flag. The hash
        /// dictionary is keyed by source path, then by page number plus one, so that page is
        /// dropped, and so is the path once it has no pages left. Then every plate file of the item
        /// and its preview are deleted. The method returns true for any failed or blocked item,
        /// blank or not, so the caller stops there; it returns false otherwise.
        /// </summary>
        bool ClearResource(IExecItem input, int inx, IDocAdapter product)
        {
            IDividedInput divided = (IDividedInput)input.Input;
            IDividedWorkItem li = divided.Divided[inx];
            if ((li.Status & (ItemStatus.Failed | ItemStatus.Blocked)) != 0)
            {
                ISheetFace sheet = FaceAt(inx);
                string strPathName = sheet.Pages[0].PathName;
                int pageNo = sheet.Pages[0].PageNo;
                Dictionary<string, Dictionary<int, Dictionary<int, HashResultArgs>>> dict = _hashStore.GetHashDict();
                if (dict.ContainsKey(strPathName))
                {
                    // Hash entries use the sheet's page number plus one: a sheet with PageNo 0 is
                    // stored under key 1.
                    dict[strPathName].Remove(pageNo + 1);
                    if (dict[strPathName].Count == 0)
                    {
                        dict.Remove(strPathName);
                    }
                }
                if (product[inx].ItemData is BlankItem)
                {
                    return true;
                }
                // A TiffPages item holds several TIFF pages keyed by index; a single ITiffPage is
                // wrapped under key 0 so that both cases go through one loop.
                Dictionary<int, ITiffPage> tiffs = new Dictionary<int, ITiffPage>();
                if (product[inx].ItemData is TiffPages)
                {
                    TiffPages pages  = (TiffPages)product[inx].ItemData;
                    tiffs = pages.Tiffs;
                }
                else
                {
                    tiffs.Add(0, (ITiffPage)product[inx].ItemData);
                }
                foreach (KeyValuePair<int, ITiffPage> tiffpage in tiffs)
                {
                    foreach (var col in tiffpage.Value.Colors)
                    {
                        PlateFile plate = tiffpage.Value[col];
                        string strPath = plate.PathName;
                        // The preview sits next to the plate, with its extension replaced:
                        // "out\a.tif" gives "out\a_Pre.jpg". LastIndexOf('.') assumes the path has
                        // an extension.
                        string pre = strPath.Substring(0, strPath.LastIndexOf('.')) + "_Pre.jpg";
                        System.IO.File.Delete(strPath);
                        System.IO.File.Delete(pre);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the hash dictionary has no entry for the sheet's source path at page
        /// number plus one, the same key that ClearResource removes.
        /// </summary>
        bool IsDotNotExist(int inx)
        {
            ISheetFace sheet = FaceAt(inx);
            string strPathName = sheet.Pages[0].PathName;
            int pageNo = sheet.Pages[0].PageNo;
            Dictionary<string, Dictionary<int, Dictionary<int, HashResultArgs>>> dict = _hashStore.GetHashDict();
            if (dict.ContainsKey(strPathName) && dict[strPathName].ContainsKey(pageNo + 1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The key of each TIFF page becomes the inx argument of GenOutputTIF, where it selects the
        /// RIP dictionary for that sub-page; a single TIFF therefore uses 0.
        /// </summary>
        void SetSheetNode(IDocAdapter product, int inx)
        {
            Dictionary<int, ITiffPage> tiffs = new Dictionary<int, ITiffPage>();
            if (product[inx].ItemData is TiffPages)
            {
                TiffPages pages = (TiffPages)product[inx].ItemData;
                tiffs = pages.Tiffs;
            }
            else
            {
                tiffs.Add(0, (ITiffPage)product[inx].ItemData);
            }
            ISheetFace sheet = FaceAt(inx);
            string strPathName = sheet.Pages[0].PathName;
            foreach (KeyValuePair<int, ITiffPage> td in tiffs)
            {
                ITiffPage tiff = td.Value;
                GenOutputTIF(sheet.Pages[0].PageNo, sheet, strPathName, td.Key, tiff, inx);

            }
        }

        /// <summary>
        /// Builds one DotFileInfo per plate color, then stores them as DotFile records, matched to
        /// the colors by position. pageNo is the sheet's page number, and the RIP dictionary lookup
        /// adds one to it, just as the hash keys do. resInIndex is not used in the body.
        /// </summary>
        void GenOutputTIF(int pageNo, ISheetFace sheet, string strPathName, int inx, ITiffPage tiff, int resInIndex)
        {
            List<DotFileInfo> dotInfo = tiff.Colors.Select(color => {
                string strPath = tiff[color].PathName;
                DotFileInfo info = new DotFileInfo();
                info.ProcID = (int)_oper.ProcID;
                if (_strTiffPath == string.Empty)
                {
                    _strTiffPath = Path.GetDirectoryName(strPath);
                }

                // Process colorants come from the RenderObject entry of the page's RIP dictionary
                // in dot-verify mode, and from the step dictionary's ColorantNames otherwise;
                // SetSheetScreen treats any plate color outside this list as a spot.
                List<string> colors = null;
                if (_hashStore.IsDotVerify)
                {
                    IDictionary dict = _Allinfo[strPathName].GetRIPDict(pageNo + 1, inx)[RipDictKey.RenderObject] as IDictionary;
                    colors = ((object[])dict[RipDictKey.ColorantNames]).Select(o => o.ToString()).ToList();
                }
                else
                {
                    colors = _input.StepDict().Find<ColorantNames>().Names.ToList();
                }
                SetSheetScreen(color, sheet, info, colors);
                return info;
            }).ToList();
            // The lock on the node's resource output is held while DotFile records are loaded or
            // created and committed.
            using (NodeLocker.LockResOut(_oper.NodeRowID))
            {
                DBExtension.AutoCommit(DBTrans.Snapshot(), db => {
                    // Select is lazy, so the records are only created when ToArray runs inside the
                    // transaction. The index i pairs each DotFile with the dotInfo entry built for
                    // the same color, since both iterate tiff.Colors in the same order.
                    IEnumerable<DotFile> dots = tiff.Colors.Select((color, i) => {
                        string strPath = tiff[color].PathName;
                        string name = DotFile.BuildName(strPath, color);
                        DotFile dot = db.LoadOrCreate<DotFile>(13, name);
                        dot.SetInfo(dotInfo[i]);
                        return dot;
                    });

                    DotFile[] allDots = dots.ToArray();
                    // The anti-cure string is written to the PDF file named by the last plate's
                    // DotFile. An empty Colors collection would make this index -1.
                    Beldevo.Brabetra.Stock.PDFFile q = db.LoadByName<PDFFile>(allDots[allDots.Length-1].PdfFileNameInfo);
                    q.AntiCureStr = _strAntiCure;
                    q.SubmitChanges();

                });
            }
        }

        /// <summary>
        /// Turns spot items into a name-to-CMYK map such as "Orange" -&gt; {0, 0.5, 1, 0}; null or
        /// empty input gives an empty map, and a repeated spot name would make ToDictionary throw.
        /// </summary>
        Dictionary<string, float[]> ConvertSpots(SpotItem[] Spots)
        {
            if (Spots == null)
            {
                return new Dictionary<string, float[]>(0);
            }
            if (Spots.Length == 0)
            {
                return new Dictionary<string, float[]>(0);
            }
            return Spots.Select((SpotItem spot, int inx) => { return new { name = spot.SpotName, cmyk = new float[] { spot.C, spot.M, spot.Y, spot.K } }; })
                                        .ToDictionary(o => o.name, o => o.cmyk);

        }


        /// <summary>
        /// Looks up CMYK values for a spot name in _spotRule. The out item starts as pure black (K
        /// = 1) with no name, so a false return still leaves usable values. Rules whose replaced
        /// name matches are checked first; if such a rule has no CMYK values the scan stops. The
        /// rule stored under the name itself is then tried as a key.
        /// </summary>
        bool FindInSpotRule(string name, out SpotItem item)
        {
            item = new SpotItem() { K = 1f };
            if (_spotRule == null)
            {
                return false;
            }
            foreach (var r in _spotRule.Values)
            {
                if (r.replaced == name)
                {
                    if (r.cmyk == null) break;
                    item.SpotName = name;
                    item.C = r.cmyk[0];
                    item.M = r.cmyk[1];
                    item.Y = r.cmyk[2];
                    item.K = r.cmyk[3];
                    return true;
                }
            }

            if (_spotRule.TryGetValue(name, out RIP.SpotPolicy val) && val.cmyk!=null)
            {
                item.SpotName = name;
                item.C = val.cmyk[0];
                item.M = val.cmyk[1];
                item.Y = val.cmyk[2];
                item.K = val.cmyk[3];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the spot CMYK values and screen parameters of one plate. Spot values are set only
        /// for colors that are not in the process colorant list.
        /// </summary>
        void SetSheetScreen(string strColor, ISheetFace sheet, DotFileInfo info, List<string> colors)
        {
            if (!colors.Contains(strColor))
            {
                if (strColor.Equals("Gray"))
                {
                    // Gray is treated as pure black: C, M and Y are 0 and K is 1.
                    info.SpotVal = new float[4] { 0f, 0f, 0f, 1f };
                }
                else
                {
                    SpotItem item = sheet.SpotList.FirstOrDefault(o => o.SpotName == strColor);
                    // A null SpotName marks the default value FirstOrDefault returns when the
                    // sheet's own spot list has no match; the spot rules are tried next, and if
                    // they also fail the black default from FindInSpotRule is used.
                    if (item.SpotName == null)
                    {
                        FindInSpotRule(strColor, out item);
                    }
                    info.SpotVal = new float[4] { item.C, item.M, item.Y, item.K };
                }
            }
            // The screen list must be in the step parameters under typeof(ScreenInfo). An entry
            // for the exact color wins; otherwise the entry with an empty Pane serves as the
            // fallback.
            List<ScreenInfo> screens = (List<ScreenInfo>)_stepParam[typeof(ScreenInfo)];
            ScreenInfo screen = screens.FirstOrDefault(o => o.Pane == strColor);
            if (screen.Pane == null)
            {
                screen = screens.FirstOrDefault(o => o.Pane == string.Empty);
                if (screen.Pane == null)
                {
                    // When neither an exact nor a fallback entry exists, the default entry is used
                    // with Type set to "unexpected", so angle, frequency and the other values stay
                    // at their defaults.
                    screen.Type = "unexpected";
                }
            }
            info.Screen = new ScreenParam() { Angle = screen.Angle, Frequency = screen.Frequency, GrayscaleLevel = screen.GrayLevel, ScreeningFamily = screen.Type,FrequencyPointSize= screen.FMPointSize };

            // Without the override flag, the step's dot type is replaced by "custom". The angle
            // and frequency flags below work the same way and put -1 in place of the step values.
            if (!_bOverrideJobDotType)
            {
                info.Screen.ScreeningFamily = "custom";
            }

            if (!_bOverrideJobAngle)
            {
                info.Screen.Angle = -1;
            }

            if (!_bOverrideJobFreq)
            {
                info.Screen.Frequency = -1;
            }
        }

        /// <summary>
        /// Sets up the shared state that the callback depends on. ResInList and HashStore must be
        /// in the step parameters. In dot-verify mode the RIP dictionary is left at its default
        /// here, and DealAPage later loads it per page from _Allinfo.
        /// </summary>
        void InitCommonInfo(IExecItem input, IDocAdapter product)
        {
            _input = input;
            _product = product;

            _oper = (OperItem)input.Origin;
            _stepParam = input.StepParam();
            _Allinfo = null;
            _resIn = (ResInList)_stepParam[typeof(ResInList)];
            _hashStore = (HashStore)_stepParam[typeof(HashStore)];
            if (_hashStore.IsDotVerify)
            {
                _Allinfo = _input.StepDict().Find<Dictionary<string, InfoStore>>();
                _dict = default(RipDict);
            }
            else
            {
                _dict = input.RipParam();
            }



            // ScreeningParams must exist and carry all three attributes; bool.Parse throws on a
            // missing attribute, since GetAttribute then returns an empty string.
            XmlElement parameter = (XmlElement)_oper.Root.SelectSingleNode(".//ScreeningParams");
            _bOverrideJobDotType = bool.Parse(parameter.GetAttribute("FZ_overrideJobDotType"));
            _bOverrideJobFreq = bool.Parse(parameter.GetAttribute("FZ_overrideJobFreq"));
            _bOverrideJobAngle = bool.Parse(parameter.GetAttribute("FZ_overrideJobAngle"));

            // The out_Dot and out_Page run lists in the operation's XML are marked available
            // before any item finishes.
            XmlElement list = (XmlElement)_oper.Root.SelectSingleNode(".//RunList[@ID='out_Dot']");
            list.SetAttribute("Status", "available");

            list = (XmlElement)_oper.Root.SelectSingleNode(".//RunList[@ID='out_Page']");
            list.SetAttribute("Status", "available");
        }

        void GenEMP(IDocAdapter product, int inx)
        {
            SetSheetNode(product, inx);
        }

        /// <summary>
        /// Builds one verify PDF for each source path in the hash dictionary. The hash codes for
        /// each page are embedded, preview images are copied, and the result is registered as a
        /// resource with dependency and labels from the source. A failure on one source is reported
        /// and sets the return value to false, and the loop moves on to the next source. An empty
        /// dictionary returns true at once, so no resource is added.
        /// </summary>
        bool GenVerifyPDF()
        {
            bool verified = true;
            var dict = _hashStore.GetHashDict();
            if (dict.Count == 0)
            {
                return verified;
            }
            MD52PDF writeEmbInfo;
            foreach (var verifyPlate in dict)
            {
                writeEmbInfo = new MD52PDF();
                try
                {
                    string strPathName = verifyPlate.Key;
                    try
                    {
                        uint jobid = _oper.OperID;
                        string strVerifyPath = string.Empty;
                        string nPath = string.Empty;
                        var pathService = ExtPoint.Services.Find<ISystemPath>();
                        _oper.JobRes.GetPagesLoc(out nPath);
                        // The verify file keeps the source file name inside the job's page folder,
                        // and GenVerifyPDFPath then derives the final path from it using the
                        // operation ID.
                        strVerifyPath = Path.Combine(pathService.JobPagePath((int)_oper.JobID), Path.GetFileName(strPathName));

                        strVerifyPath = Extension.GenVerifyPDFPath(strVerifyPath, jobid);

                        writeEmbInfo.BeginJob(strPathName, strVerifyPath);

                        // Each page key is 1-based, as stored by the finish callback, and its
                        // value maps RIP sub-indices to the hashes for that sub-page.
                        foreach (KeyValuePair<int, Dictionary<int, HashResultArgs>> PageHashResult in verifyPlate.Value)
                        {
                            int nPageNo = PageHashResult.Key;
                            writeEmbInfo.BeginAPage(nPageNo);

                            DealAPage(writeEmbInfo, strPathName, PageHashResult.Value, nPageNo);

                            writeEmbInfo.EndAPage();

                            _oper.Report("DotVerify", string.Format(Verify.Resource.EmbedSuccess_VerifyCode, strPathName, nPageNo), Info_Level.Debug);
                        }
                        // The embedded PDF must be finished before the page count is read from the
                        // source and before the preview images are copied.
                        writeEmbInfo.EndJob(true);


                        var pdfOpenService = ExtPoint.Services.Find<IPDFOpen>();
                        using (var pdfOpen = pdfOpenService.Open(strPathName))
                        {
                            int pageTotalCount = pdfOpen.Instance.GetTotalPages();
                            for (int i = 1; i <= pageTotalCount; i++)
                            {
                                // Previews are looked up per page with a four-digit suffix: page 3
                                // of "job\a.pdf" gives "job\a_p0003_Pre.jpg", and the copy goes to
                                // the same suffix under the verify path. The thumbnail is copied
                                // only when the preview exists.
                                string oldPrePath = Path.ChangeExtension(strPathName, null) + string.Format("_p{0:D4}", i);
                                if (File.Exists(oldPrePath + "_Pre.jpg"))
                                {
                                    string newPrePath = Path.ChangeExtension(strVerifyPath, null) + string.Format("_p{0:D4}", i);
                                    try
                                    {
                                        File.Copy(oldPrePath + "_Pre.jpg", newPrePath + "_Pre.jpg",true);
                                        File.Copy(oldPrePath + "_Tmb.jpg", newPrePath + "_Tmb.jpg",true);                                      // 缩略图发生了名称变化，此处要拷贝一下（相当于重命名），否则pdf中缩略图会丢失
                                    }
                                    catch
                                    {
                                        _oper.Report("DotVerify", string.Format(Verify.Resource.PreJPG_Fail, strVerifyPath, i), Info_Level.Warning);
                                        // 预览发布不成功，暂且不打断，目的可能发布到ftp，测试时本地盘符不提供完整预览的jpg文件
                                    }
                                }
                            }
                        }

                        int resID;
                        IResourceService servlet = ExtPoint.Services.Find<IResourceService>();          // 给页面生成资源索引
                        // A multi-page source becomes a PDFFile resource, and a single page
                        // becomes a PageFile for page 1.
                        if (servlet.IsMultiPagePDF(strPathName))
                        {
                            Dictionary<int, int> colorMode = new Dictionary<int, int>();

                            XmlElement mediaList = (XmlElement)_oper.Jdf.SelectSingleNode(@".//RunList[@ID='in_Page']");               // 读取jdf中输入页面的颜色模式
                            XmlNodeList mediaLayoutList = mediaList.SelectNodes(@".//LayoutElement");
                            int pageVerifyColorMode = 0;
                            int index = 0;
                            // Color modes are collected, in order, from the in_Page layout
                            // elements whose FileName equals the source path, keyed 0, 1, 2 and so
                            // on; the last of them is passed to CreatePDF.
                            foreach (XmlElement mediaLayoutListdes in mediaLayoutList)
                            {
                                XmlElement mediaList2layout = (XmlElement)mediaLayoutListdes.SelectSingleNode("FileSpec");
                                string mediaFile = mediaList2layout.GetAttribute("FileName");
                                if (strPathName == mediaFile)
                                {
                                    pageVerifyColorMode = int.Parse(mediaList2layout.GetAttribute("ColorMode"));
                                    colorMode[index++] = pageVerifyColorMode;
                                }
                            }


                            resID = PDFFile.CreatePDF(strVerifyPath, _oper.NodeRowID, pageVerifyColorMode);

                            MarkResource(resID, colorMode);
                        }
                        else
                        {
                            resID = PageFile.CreatePage(strVerifyPath, _oper.NodeRowID, 1);
                        }

                        Beldevo.Brabetra.PageInfoClass pdfPageInfo = new PageInfoClass();
                        pdfPageInfo.OpenPDF(strVerifyPath);

                        try
                        {
                            pdfPageInfo.SetCurPage(1);
                            // Only the verify PDF's first page is checked. If it is pre-separated,
                            // the new PageFile depends on source page 1 and copies its label
                            // title.
                            if (pdfPageInfo.GetPageIsPreSep())		// 当前页是一个预分
                            {
                                DBExtension.AutoSubmit(DBTrans.Snapshot(), db => {
                                    PageFile ps = (PageFile)db.Load(resID);
                                    PageFile srcps = db.TryLoadByName<PageFile>(PageFile.BuildName(strPathName, 1));
                                    if (srcps != null)
                                    {
                                        ps.SetDependOn(srcps);
                                        ps.Label = new PagePDFLabel() { Title = srcps.Label.Title, OrgPageNo = ps.Label.OrgPageNo };
                                    }

                                });
                            }
                            else
                            {
                                // Otherwise the new PDFFile depends on the source PDF and takes
                                // its label, and each verify page then gets that label as its
                                // title. If the source PDF is not found, label stays empty.
                                int totalpage = pdfPageInfo.GetPageCount();
                                string label = string.Empty;
                                DBExtension.AutoSubmit(DBTrans.Snapshot(), db=> {
                                    PDFFile pf = (PDFFile)db.Load(resID);
                                    PDFFile psf = db.TryLoadByName<PDFFile>(PDFFile.BuildName(strPathName));
                                    if (psf != null)
                                    {
                                        pf.SetDependOn(psf);
                                        pf.Label = label = psf.Label;
                                    }
                                });
                                for (int pageNo = 1; pageNo < totalpage + 1; pageNo++)
                                {
                                        DBExtension.AutoSubmit(DBTrans.Snapshot(), db=> {
                                        PageFile ps = (PageFile)db.LoadByName(PageFile.BuildName(strVerifyPath, pageNo));
                                        ps.Label = new PagePDFLabel() { Title = label, OrgPageNo = ps.Label.OrgPageNo };
                                    });
                                }
                            }
                        }
                        finally
                        {
                            // The page-info handle is closed even when a database step throws; the
                            // outer catch then reports the source as failed.
                            pdfPageInfo.ClosePDF();
                        }
                        _outRes.Add(resID);
                        _oper.Report("DotVerify", string.Format(Verify.Resource.GenPDF_EmbedCode, strVerifyPath), Info_Level.Debug);
                    }
                    catch (Exception)
                    {
                        _oper.Report("DotVerify", string.Format(Verify.Resource.Internal_Error, strPathName), Info_Level.Error);
                        verified = false;
                    }
                }
                finally
                {
                    // The embedder is disposed for each source, whether or not it succeeded.
                    writeEmbInfo.Dispose();
                    writeEmbInfo = null;
                }
            }
            return verified;
        }

        /// <summary>
        /// Sets the color mode of each page of a PDF resource (ResType 4) from a map keyed by
        /// original page number minus one: a page with OrgPageNo 1 reads key 0, the first matching
        /// layout element. Pages without an entry, and resources of other types, are left as they
        /// are.
        /// </summary>
        protected void MarkResource(int id, Dictionary<int, int> colors)
        {
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), db =>
            {
                var obj = db.Load(id);
                if (obj.ResType == 4)
                { 
                    PDFFile pdf = obj as PDFFile;
                    foreach (var page in pdf.Pages.ToArray())
                    {
                        if (colors != null && colors.ContainsKey(page.Label.OrgPageNo - 1))
                        {
                            var info = page.CopyInfo();
                            info.ColorMode = colors[page.Label.OrgPageNo - 1];
                            page.SetInfo(info);
                        }
                    }
                    
                }
                db.SubmitChanges();
            });
        }

        /// <summary>
        /// Embeds one verification record for each RIP sub-index of a page. Unless IsClear is set,
        /// existing slots RIPDICT_0, RIPDICT_1 and so on are probed until one is missing. A slot
        /// whose RIP settings match the current dictionary is either overwritten (IsRegen) or kept,
        /// in which case nothing is written. If no slot matches, the new record takes the first
        /// free slot.
        /// </summary>
        void DealAPage(MD52PDF write2pdf, string strPathName, Dictionary<int, HashResultArgs> PageHashs, int nPageNo)
        {
            foreach (var item in PageHashs)
            {
                int i = 0;
                string strkey = string.Empty;

                bool haveExist = false;
                if (!_hashStore.IsClear)
                {
                    while (true)
                    {
                        string hexStr = null;
                        strkey = "RIPDICT_" + i.ToString();
                        write2pdf.GetPageDotVerifyInfo(nPageNo, strkey, out hexStr, true);
                        if (_hashStore.IsDotVerify)                                                         // 是校验版 则从文件中获取字典
                        {
                            // In dot-verify mode the comparison dictionary is reloaded from the
                            // file's RIP info for this page and sub-index, and the same _dict is
                            // then embedded below.
                            _dict = _Allinfo[strPathName].GetRIPDict(nPageNo,item.Key);
                        }                        
                        if (hexStr == null)
                        {
                            break;
                        }
                        if (DictCompare(_dict.RawDict, InfoHexConvert.ConvertHexStr2Info(hexStr).RipParam.RawDict))
                        {
                            _oper.Report("DotVerify", string.Format(Verify.Resource.PageEmbed_VerifyCode, strPathName, nPageNo), Info_Level.Debug);
                            if (_hashStore.IsRegen)
                            {
                                _oper.Report("DotVerify", string.Format(Verify.Resource.VerifyCode_Override, strPathName, nPageNo), Info_Level.Debug);
                                break;
                            }
                            else
                            {
                                _oper.Report("DotVerify", string.Format(Verify.Resource.VerifyCode_NotOverride, strPathName, nPageNo), Info_Level.Debug);
                                haveExist = true;
                                break;
                            }
                        }
                        i++;
                    }
                    if (haveExist)
                    {
                        // A matching record that must not be overwritten means this sub-index is
                        // skipped entirely.
                        continue;
                    }
                }

                VerifyInfo info = new VerifyInfo();
                info.RipParam = _dict;

                // Colors and HashVals are paired by position, and each hash is stored as hex under
                // its color name.
                for (int i2 = 0; i2 < item.Value.Colors.Count; i2++)
                {
                    string colorKey = item.Value.Colors[i2];
                    byte[] colorValue = item.Value.HashVals[i2];
                    info.AddColorMD5(colorKey, InfoHexConvert.ConvertHash2Hex(colorValue), true);
                }

                int colorStart = 0;
                // With IsClear, the record always goes to RIPDICT_0 with colorStart 1, no matter
                // what the page held before.
                if (_hashStore.IsClear)
                {
                    strkey = "RIPDICT_" + "0";
                    colorStart = 1;
                }
                write2pdf.AddDotVerifyInfo2Page(nPageNo, strkey, InfoHexConvert.ConvertInfo2HexStr(info), _strTiffPath, true, colorStart);

                // The report shows the 1-based slot number, or the RIP sub-index in dot-verify
                // mode; with IsClear, i stays 0, so the slot shown is 1.
                string report = string.Format(Verify.Resource.EmbedSuccess_Param, strPathName, i + 1);
                if (_hashStore.IsDotVerify)
                {
                    report = string.Format(Verify.Resource.EmbedSuccess_Param, strPathName, item.Key);
                }
                _oper.Report("DotVerify", report, Info_Level.Debug);

            }
        }

        /// <summary>
        /// Decides whether two RIP dictionaries count as the same settings by checking only
        /// selected entries: page color overprint, stroke and quality settings, ink limits,
        /// other-spot handling and dot shape. Other keys are ignored. An OverPrintType missing on
        /// both sides counts as equal (-1 each). The other entries must be present with the cast
        /// type, or the casts throw.
        /// </summary>
        bool DictCompare(IDictionary SouDict, IDictionary DesDict)
        {
            IDictionary Item1 = SouDict[RipDictKey.PageColors] as IDictionary;
            IDictionary Item2 = DesDict[RipDictKey.PageColors] as IDictionary;

            IDictionary Item1_1 = SouDict[RipDictKey.RenderObject] as IDictionary;
            IDictionary Item2_1 = DesDict[RipDictKey.RenderObject] as IDictionary;

            int overType1 = -1;
            int overType2 = -1;
            if (Item1.Contains("OverPrintType"))
            {
                overType1 = (int)Item1["OverPrintType"];
            }
            if (Item2.Contains("OverPrintType"))
            {
                overType2 = (int)Item2["OverPrintType"];
            }
            if (overType1 != overType2)
            {
                return false;
            }

            if ((bool)Item1["StrokeAdjust"] != (bool)Item2["StrokeAdjust"] ||
                (bool)Item1["OverrideJobDefinedOverPrint"] != (bool)Item2["OverrideJobDefinedOverPrint"] ||
                (bool)Item1["OverrideJobStrokeAdjust"] != (bool)Item2["OverrideJobStrokeAdjust"] ||
                (int)Item1["ShadingQuality"] != (int)Item2["ShadingQuality"] ||
                (int)Item1["ImageQuality"] != (int)Item2["ImageQuality"] ||
                (int)((IDictionary)Item1_1[RipDictKey.Raster])["(OtherSpotsInJob)"] != (int)((IDictionary)Item2_1[RipDictKey.Raster])["(OtherSpotsInJob)"] ||
                !CompareMultiValue((float[])Item1[RipDictKey.InkLimit], (float[])Item2[RipDictKey.InkLimit]) ||
                !CompareMultiValue((float[])Item1_1[RipDictKey.DotShape], (float[])Item2_1[RipDictKey.DotShape])
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Element-wise exact float comparison: arrays of different length never match, {0.9f,
        /// 0.8f} against {0.9f, 0.8f} matches, and any difference in a single value means no match.
        /// </summary>
        bool CompareMultiValue(float[] Item1, float[] Item2)
        {
            if (Item1.Length != Item2.Length)
            {
                return false;
            }
            for (int i = 0; i < Item1.Length; i++)
            {
                if (Item1[i] != Item2[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
