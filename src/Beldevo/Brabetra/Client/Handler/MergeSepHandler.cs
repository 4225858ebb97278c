/*
 * Merges separated pages of a page's PDL source through a COM merge component and registers each
 * merged output as a PDF page of the same node. Process loads the page, finds its PDL source and
 * the dependent source files of ResType 2 on the same node, and calls Merge. The component's
 * return code is turned into an error before anything is written. Each output file is then
 * recorded by WriteMerged in its own repeatable-read transaction. The old dependents are deleted
 * last, and any failure there is ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(MergeSepPDF))]
    partial class MergeSepHandler : RequestHandlerNR<MergeSepPDF>
    {
        public override void Process(MergeSepPDF msg)
        {
            using (var db = DBContext.Default())
            {
                //获取源文件
                var page = (PageFile)db.Load(msg.PageResID);
                var pdl = page.PdlFile;
                // A page without a PDL source cannot be merged.
                if (pdl == null) throw new InvalidOperationException();

                //获取源文件的相关依赖
                var depres = pdl.DependBy<SrcFile>().Where(o => o.ResType == 2 &&
                    o.NodeID() == page.NodeID()).ToList();

                //生成文件结果
                string strFSLName = page.PathName.Substring(0, page.PathName.Length - 10);
                IMerge mg = new MergeClass();
                // The source head is the page path minus its last 10 characters; return 1 raises
                // -3, any other nonzero value raises -4, and 0 goes on to write the outputs.
                int ret = mg.Merge(strFSLName, msg.Head, msg.Tail, msg.Step, msg.DstFile, msg.SepList, msg.Group, msg.PlaceHolder);
                if (ret == 1)
                    ExceptionBase.Raise(-3);
                if (ret != 0)
                    ExceptionBase.Raise(-4);

                //创建输出PDF文件
                string directoryOfPages = page.PathName;
                // Keeps everything before the last backslash, i.e. the page's directory; a path
                // without a backslash makes Substring throw.
                directoryOfPages = directoryOfPages.Substring(0, directoryOfPages.LastIndexOf('\\'));

                for (int i = 0; i < mg.outFile; i++)
                {
                    int page_no = i + 1;
                    // Pages are numbered from 1 with four digits, e.g. directory C:\out, DstFile
                    // "m" and i 0 give C:\out\m_p0001.pdf.
                    string newPageName = string.Format("{0}\\{1}_p{2:D4}.pdf", directoryOfPages, msg.DstFile, page_no);
                    WriteMerged(page.NodeID(), pdl, page_no, newPageName);
                }

                //删除旧文件
                try
                {
                    // Runs only after every output page is written; exceptions are swallowed, so
                    // the request succeeds even if the old files stay.
                    foreach (IResource res in depres)
                        res.Delete();
                    db.SubmitChanges();
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Opens the PDF to read page info and records it as a PDF page linked to the PDL source
        /// and labelled with that source's file name and page number. It adds the page to the
        /// node's output and returns the new ID. The PDF is closed in finally even if the
        /// transaction throws.
        /// </summary>
        static int WriteMerged(int nodeID, SrcFile pdl, int pageNo, string pathName)
        {
            var pageInfo = new PageInfoClass();
            pageInfo.OpenPDF(pathName);
            try
            {
                return DBExtension.AutoCommit(DBTrans.RepeatableRead(), ctx =>
                {
                    var pg = PageFileExtension.WritePDFPage(ctx, 2, pathName, pageNo, pageInfo, 1);
                    // The PDL is reloaded by ID in this transaction's context, because pdl belongs
                    // to the caller's context.
                    pg.PdlFile = (SrcFile)ctx.Load(pdl.ID);
                    pg.Label = new PagePDFLabel { Title = Path.GetFileName(pdl.PathName), OrgPageNo = pageNo };
                    ctx.LoadNode(nodeID).UpdateOutput(new IResource[] { pg });
                    ctx.SubmitChanges();
                    return pg.ID;
                });
            }
            finally
            {
                pageInfo.ClosePDF();
            }
        }

        #region MergeSep组件接口
        /// <summary>
        /// Dual COM interface of the merge component: Merge runs the merge, outFile is the number
        /// of files it produced, and GetFileSepInfo returns a string for a given number.
        /// </summary>
        [ComImport]
        [Guid("38F344CC-661C-400F-87DA-438744C12171")]
        [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
        interface IMerge
        {
            [DispId(1)]
            int Merge(
                [MarshalAs(UnmanagedType.BStr)] [In] string source_head,
                [MarshalAs(UnmanagedType.I4)] [In] int source_begin,
                [MarshalAs(UnmanagedType.I4)] [In] int source_end,
                [MarshalAs(UnmanagedType.I4)] [In] int step,
                [MarshalAs(UnmanagedType.BStr)] [In] string dest_head,
                [MarshalAs(UnmanagedType.BStr)] [In] string sep_list,
                [MarshalAs(UnmanagedType.I4)] [In] int group,
                [MarshalAs(UnmanagedType.BStr)] [In] string place_holder);
            int outFile
            {
                [DispId(2)]
                [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
                get;
            }
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetFileSepInfo([MarshalAs(UnmanagedType.I4)] [In] int num);
        }
        #endregion
    }
}
