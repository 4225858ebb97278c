/*
 * Stores a marks PDF from the server's Marks folder as a page file record and returns the new
 * record's ID. The PDF is opened before the transaction so WritePDFPage can read its page info,
 * and it is closed in finally whether or not the database write succeeds.
 */
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra;
using System.IO;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 备份印刷标记的Handler
    /// </summary>
    [RequestType(typeof(BackupMarks))]
    class BackMarksHandler : RequestHandler<BackupMarks, RetInt>
    {
        public override RetInt Process(BackupMarks msg)
        {
            string pathName = ExtPoint.Services.Find<ISystemPath>().ServerRoot;
            // msg.path is taken relative to ServerRoot\Marks, so a root of Root and a path of
            // a.pdf give Root\Marks\a.pdf.
            pathName = Path.Combine(pathName, "Marks");
            pathName = Path.Combine(pathName, msg.path);
            PageInfoClass pageInfo = new PageInfoClass();
            pageInfo.OpenPDF(pathName);
            try
            {
                return DBTrans.Snapshot().AutoCommit(ctx =>
                {
                    PageFile pageFile = ctx.WritePDFPage(161, pathName, 1, pageInfo, 1);
                    ctx.SubmitChanges();
                    return new RetInt { Value = pageFile.ID };
                });
            }
            finally
            {
                pageInfo.ClosePDF();
            }
        }
    }
}
