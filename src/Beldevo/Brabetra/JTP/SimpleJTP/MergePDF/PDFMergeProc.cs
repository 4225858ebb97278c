/*
 * Merges the source pages described by the parameter object into one PDF in one of four modes:
 * page by page, one laid-out sheet per face, every face of every signature, or a single signature.
 * Process drives the run. It rejects separated pages, runs PreMerge, calls the mode's merge
 * method, then calls the matching preview generator. Preview generation runs unconditionally in
 * PAGE mode and only after success in the other modes. Each merge method uses one PDFMerge
 * session: Create opens the destination, then pages or sheets are appended, then Close ends it.
 * PreMerge writes the output path into param.Source.DestPathName, and every later step reads it
 * from there.
 */
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.PDF;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF
{
    public class PDFMergeProc : SimpleProc
    {
        public PDFMergeProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            // ParseParam runs here, so all mode, source and naming fields read later are already
            // parsed before Process is called.
            param = (PDFParam)item.param;
            param.ParseParam();
        }

        /// <summary>
        /// Returns 0 on success and 1 on any failure. An exception is reported with its full text
        /// plus the generic internal-error message, then turned into 1.
        /// </summary>
        public int Process()
        {
            try
            {
                if (isPageMixed()) return 1;  //检查分页是否是完全分离的
                if (!PreMerge())
                {
                    return 1;
                }
                bool merged = true;
                switch (param.mergetype)
                {
                    case MergeType.PAGE:
                        
                        // In PAGE mode the preview step runs even when MergePages returns false;
                        // with an empty page list its loop simply does nothing.
                        merged = MergePages();
                        GenMergePagePre();
                        break;
                    case MergeType.SURFACE:
                        merged = MergeSurface();
                        if (merged)
                            GenMergeSurfacePre();
                        break;
                    case MergeType.SHEET:
                        merged = MergeSheet();
                        if (merged)
                            GenMergeSheetPre();
                        break;
                    case MergeType.PERSIG:
                        merged = MergePerSigSheet();
                        if (merged)
                            GenMergePerSigSheetPre();

                        break;
                }
                // Any false merge result reaches here, whether from an empty source or a rejected
                // size check, and then FinishMerge is skipped.
                if (!merged)
                {
                    string errStr = string.Format(Resource.OverFlowSize);
                    ReportMsg(errStr, MessageType.Error);
                    return 1;
                }
                string info = string.Format(Resource.TARGETFILE, param.Source.DestPathName);
                this.ReportMsg(info, MessageType.Info);
                // FinishMerge works on the destination path that PreMerge stored in the source
                // before merging.
                merged = FinishMerge(param.Source);
                return merged ? 0 : 1;
            }
            catch (Exception ee)
            {
                ReportMsg(ee.ToString(), MessageType.Error);
                ReportMsg(Resource.Internal_Error, MessageType.Error);
                return 1;
            }

        }

        /// <summary>
        /// Returns true to abort. Only PAGE and SHEET modes are checked, and the other modes pass
        /// straight through.
        /// </summary>
        private bool isPageMixed() //65 分扉页和非分离页不能混合
        {
            List<bool> isSeps = new List<bool>();
            switch (param.mergetype)
            {
                case MergeType.PAGE:
                    isSeps = (from o in param.Source.Pages select o.IsSep).ToList();
                    break;
                case MergeType.SURFACE:
                    return false;
                case MergeType.SHEET:
                    isSeps = ((from s in param.Source.Sigs
                               from f in s.Faces
                               from o in f.Pages
                               select o.IsSep)).ToList();
                    break;
                case MergeType.PERSIG:
                    return false;
                default:
                    return false;
            }
            if (isSeps.Contains(true) && isSeps.Contains(false))
            {
                this.ReportMsg(Resource.Mix_Page, MessageType.Error);
                return true;
            }
            // Examples: [true, false] was already rejected above; [true, true] is rejected here;
            // [false, false] passes. An empty list is also rejected, because All over an empty
            // sequence is true.
            if (isSeps.All(o => o))
            {
                this.ReportMsg(Resource.Preseparated_Pages, MessageType.Error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters here. GetOutPutFileName sets param.FirstFileName as a side effect, and
        /// both the blank check and EncryptProcess read that field afterwards.
        /// </summary>
        private bool PreMerge() //前置过程
        {
            Load(LoadDllType.MergeDll); //加载dll
            param.Source.DestPathName = GetOutPutFileName(); //获取最终文件名 161276回归
            // GetFirstFileName falls back to "Blank.pdf" when no page path passes IsDocFile, so
            // this check catches a job with no document file. The comparison ignores case.
            if (string.Compare("Blank.pdf", param.FirstFileName, true) == 0)
            {
                string sInfo = string.Format(Resource.SHEETALLBLANK);
                ReportMsg(sInfo, MessageType.Error);
                return false;
            }
            SimpleProc.EncrptType elType = default(SimpleProc.EncrptType);
            // Only the first document file goes through the encryption check. Any nonzero result
            // aborts before a destination file is created.
            int iRet = EncryptProcess(param.FirstFileName, ref elType);
            if (iRet != 0)
            {
                return false;
            }
            return true;
        }

        //按页合并
        private bool MergePages()
        {
            // An empty page list returns before Create, so no destination file is opened.
            if (param.Source.Pages.Length == 0)
            {
                return false;
            }
            PDFMerge.Create(param.Source.DestPathName); //创建目标文件

            foreach (MergePage pp in param.Source.Pages)
            {
                // Only a non-null handle is passed to FinishAppend. A page for which AppendPage2
                // returns null gets no FinishAppend call.
                var c = PDFMerge.AppendPage2(pp.PathName, pp.PageNumber);
                if (c != null)
                    PDFMerge.FinishAppend(ref c);
            }
            PDFMerge.Close();
            return true;
        }

        /// <summary>
        /// The preview number is the page's position in the merged output, i+1, so the third source
        /// page gives preview 3. A multi-page source also passes its PageNumber to pick the page.
        /// </summary>
        private void GenMergePagePre() //缩率图临时过程
        {
            for (int i = 0; i < param.Source.Pages.Length; i++)
            {
                var currentPage = param.Source.Pages[i];
                if (!IsMultiPage(currentPage.PathName))
                {
                    //如果不是多页
                    GenPreFromSinglePagePDF(currentPage.PathName, param.Source.DestPathName, i + 1);
                }
                else
                {
                    GenPreFromMultiPagePDF(currentPage.PathName, param.Source.DestPathName, currentPage.PageNumber, i + 1);
                }
            }
        }

        //按版面合并
        private bool MergeSurface()
        {
            bool iRet = false;
            if (param.Source.Faces.Length == 0)
            {
                return false;
            }
            PDFMerge.Create(param.Source.DestPathName); //创建目标文件

            foreach (MergeFace pFace in param.Source.Faces)
            {
                //根据计费策略不同，调用的sheet级策略对象不同
                ((IPDFMergeSheetLevel)param.Oper.Oper).ReportValid(
                    pFace.BBox[2] - pFace.BBox[0], pFace.BBox[3] - pFace.BBox[1], 0, ref iRet);
                // On rejection the open session is closed and the partly written destination is
                // deleted, so no partial output is left.
                if (!iRet)
                {
                    string errStr = string.Format(Resource.DongleFailed);
                    ReportMsg(errStr, MessageType.Error);
                    PDFMerge.Close();
                    File.Delete(param.Source.DestPathName);
                    return false;
                }

                //版面合并
                var pSheet = PDFMerge.CreateSheet(pFace.BBox);//创建Sheet
                foreach (MergePage pPage in pFace.Pages)
                {
                    pSheet.Place(pPage.PathName, pPage.PageNumber, pPage.ClipBox, pPage.CTM, pPage.bLockOrg); //搬入对象到Sheet

                }
                // FinishSheet is called after all of the face's pages are placed. The next face
                // then starts a new sheet.
                pSheet.FinishSheet(); //搬入结束
            }
            PDFMerge.Close();
            return true;
        }

        private bool GenMergeSurfacePre() //缩率图临时过程
        {
            var faces = param.Source.Faces;
            // Only the single-face case produces a preview. Any other face count returns false
            // without generating one.
            if (faces.Length != 1)
            {
                return false;//暂时不支持一个面对应多个版面的情况
            }

            // The surface file is resolved from the face's ResID, and its preview is numbered 1.
            GenPreFromSheetFace(GetSurfacePath(faces[0]), param.Source.DestPathName, 1);
            return true;
        }

        //按印张合并
        private bool MergeSheet()
        {
            bool iRet = false;
            if (param.Source.Sigs.Length == 0)
            {
                return false;
            }
            PDFMerge.Create(param.Source.DestPathName); //创建目标文件

            foreach (MergeSig pSig in param.Source.Sigs)
            {
                iRet = DoMergeSig(pSig);
                if (!iRet)
                {
                    // DoMergeSig has already closed the session and deleted the file on rejection,
                    // so this return does not call Close.
                    return false;
                }
            }
            PDFMerge.Close();
            return true;
        }

        private bool GenMergeSheetPre() //缩率图临时过程
        {
            if (param.Source.Sigs.Length == 0)
            {
                return false;
            }
            // The counter runs across signatures. Two signatures with two faces each give previews
            // 1 to 4, in the same order MergeSheet writes the sheets.
            int index = 0; //第几个Sheet
            for (int i = 0; i < param.Source.Sigs.Length; i++)
            {
                var pSig = param.Source.Sigs[i];
                for (int j = 0; j < pSig.Faces.Length; j++)    //遍历所有面
                {
                    index++;
                    var pFace = pSig.Faces[j];
                    GenPreFromSheetFace(GetSurfacePath(pFace), param.Source.DestPathName, index);
                }
            }
            return true;
        }

        private string GetSurfacePath(MergeFace face)
        {
            return GetSurcacePre(face.ResID);
        }


        //按PreSigid Sheet合并
        private bool MergePerSigSheet()
        {
            bool iRet = false;
            if (param.Source.Sigs.Length == 0)
            {
                return false;
            }

            // With more than one signature no file is created, and the method still returns true.
            if (param.Source.Sigs.Length == 1) //目前先固死 仅支持一个prefectsigid对应一个sheet
            {
                PDFMerge.Create(param.Source.DestPathName); //创建目标文件

                foreach (MergeSig pSig in param.Source.Sigs)
                {
                    iRet = DoMergeSig(pSig);
                    if (!iRet)
                    {
                        return false;
                    }
                }
                PDFMerge.Close();
            }
            return true;
        }

        private bool GenMergePerSigSheetPre() //缩率图临时过程
        {
            // Matches the single-signature condition in MergePerSigSheet. Otherwise no preview is
            // generated.
            if (param.Source.Sigs.Length != 1)
            {
                return false;
            }
            int index = 0; //第几个Sheet
            var pSig = param.Source.Sigs[0];
            for (int j = 0; j < pSig.Faces.Length; j++)    //遍历所有面
            {
                index++;
                var pFace = pSig.Faces[j];
                GenPreFromSheetFace(GetSurfacePath(pFace), param.Source.DestPathName, index);
            }
            return true;
        }


        /// <summary>
        /// Shared by MergeSheet and MergePerSigSheet. The result is the last ReportValid outcome,
        /// so a signature with no faces returns the initial false.
        /// </summary>
        private bool DoMergeSig(MergeSig sig) //普通合并，以及pressigID合并均调用此
        {
            bool iRet = false;
            foreach (MergeFace pFace in sig.Faces)
            {
                ((IPDFMergeSheetLevel)param.Oper.Oper).ReportValid(
                    pFace.BBox[2] - pFace.BBox[0], pFace.BBox[3] - pFace.BBox[1], 1, ref iRet);
                if (!iRet)
                {
                    string errStr = string.Format(Resource.DongleFailed);
                    ReportMsg(errStr, MessageType.Error);
                    PDFMerge.Close();
                    File.Delete(param.Source.DestPathName);
                    return false;
                }

                //版面合并
                var pSheet = PDFMerge.CreateSheet(pFace.BBox);//创建Sheet
                foreach (MergePage pPage in pFace.Pages)
                {
                    pSheet.Place(pPage.PathName, pPage.PageNumber, pPage.ClipBox, pPage.CTM, pPage.bLockOrg); //搬入对象到Sheet
                }
                pSheet.FinishSheet();
            }
            // When the loop completes, every face was accepted, so this value is true.
            return iRet;
        }

        /// <summary>
        /// Builds the output name and also sets param.FirstFileName. For example, when
        /// RemovePageNumber leaves "book", a sheet-mode job with NodeID "N1" gives
        /// "N1_Sheet_book_Merge.pdf". The host's FormatDstFile service then combines it with the
        /// output path and rule.
        /// </summary>
        private string GetOutPutFileName()
        {
            string destpath = param.OutputName;
            param.FirstFileName = GetFirstFileName();
            if (!param.OutputRename)
            {
                destpath = Path.GetFileNameWithoutExtension(param.FirstFileName);
                destpath = SimplizedFileName.RemovePageNumber(destpath);
                // An empty page list marks the sheet-based modes here, and also an empty PAGE job,
                // which then gets the "Sheet_" prefix.
                if (param.Source.Pages.Length == 0)
                {
                    destpath = "Sheet_" + destpath;
                }
                destpath = param.NodeID + "_" + destpath;
                destpath += "_Merge";
            }
            else
            {
                // With renaming on, the configured OutputName is used and only the node prefix and
                // extension are added.
                destpath = param.NodeID + "_" + destpath;
            }
            destpath += ".pdf";
            destpath = HostSvcExtension.HostSvc<string>(CLRHost, "FormatDstFile", new object[] { param.OutPutFilePath, destpath, param.OutputRule });
            return destpath;
        }

        /// <summary>
        /// Searches the page paths in the same order the active mode merges them and returns the
        /// first one IsDocFile accepts.
        /// </summary>
        private string GetFirstFileName()
        {
            switch (param.mergetype)
            {
                case MergeType.PAGE:
                    foreach (MergePage pp in param.Source.Pages)
                    {
                        if (IsDocFile(pp.PathName))
                        {
                            return pp.PathName;
                        }
                    }
                    break;
                case MergeType.SURFACE:
                    foreach (MergeFace pFace in param.Source.Faces)
                    {
                        foreach (MergePage pp in pFace.Pages)
                        {
                            if (IsDocFile(pp.PathName))
                            {
                                return pp.PathName;
                            }
                        }
                    }
                    break;
                case MergeType.SHEET:
                case MergeType.PERSIG:
                    foreach (MergeSig pSig in param.Source.Sigs)
                    {
                        foreach (MergeFace pFace in pSig.Faces)
                        {
                            foreach (MergePage pp in pFace.Pages)
                            {
                                if (IsDocFile(pp.PathName))
                                {
                                    return pp.PathName;
                                }
                            }
                        }
                    }
                    break;
            }
            // Also reached for an unrecognised mode or when every path is rejected. PreMerge
            // treats this fallback name as an all-blank job.
            return "Blank.pdf";
        }

        /// <summary>
        /// The path is split on both separators with empty segments dropped. It needs more than two
        /// segments, and its parent directory must not be exactly "Surfaces" (this check is
        /// case-sensitive). For example, "D:\job\a.pdf" gives three segments with parent "job" and
        /// is accepted. "D:\job\Surfaces\s.pdf" is rejected by its parent, and "job\a.pdf" is
        /// rejected for having only two segments.
        /// </summary>
        public static bool IsDocFile(string filename)
        {
            string[] strVec = filename.Split(new char[2] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (filename.Length > 0 && strVec.Count() > 2
                && string.Compare(strVec[strVec.Count() - 2], "Surfaces") != 0)
            {
                return true;
            }
            return false;
        }
    }
}
