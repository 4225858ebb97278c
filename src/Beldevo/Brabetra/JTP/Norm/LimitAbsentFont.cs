/*
 * Adds a norm step that trims the LackFonts table down to the limit in LackFontSetup.MaxNum when
 * an operation completes. LimitAbsentFont wraps the INormProtocol that was already registered, and
 * each Create call yields an OperLimitAbsentFont chained in front of the inner protocol's
 * IOperNorm. Every callback goes straight to Next. Only Complete adds work, running the trim
 * before it forwards the result code, and Init stores the IOper that the trim reports through.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Interop;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP.Norm
{
    internal class OperLimitAbsentFont : IOperNorm
    {
        #region 删除缺失字体
        /// <summary>
        /// Example: with 120 rows and MaxNum 100, k = 20. The 20 names that sort first by LackFont
        /// are each reported locally, then the count is reported locally and a completion message
        /// is sent to every destination. Finally the rows with those names are deleted. Because
        /// deletion matches by name, another row sharing one of those names is removed as well. At
        /// or below the limit nothing is reported or deleted.
        /// </summary>
        private void DelAbsentFont()
        {
            AccessDB DB = AccessDB.CreateInstance();
            string strSQL = "SELECT Count(*) FROM LackFonts";
            int FontsCount = (int)DB.ExecuteScalar(strSQL);

            strSQL = "SELECT MaxNum FROM LackFontSetup";
            int MaxNum = (int)DB.ExecuteScalar(strSQL);

            string L1 = Resource.DeletedAbsentFontName;
            string fontName = "";
            if (FontsCount > MaxNum)
            {
                int k = FontsCount - MaxNum;
                // The same TOP k ... ORDER BY LackFont selection is repeated inside the DELETE, so
                // the names removed are the ones just reported.
                strSQL = "SELECT TOP " + k.ToString() + " LackFontName FROM LackFonts ORDER BY LackFont";
                var dt = DB.CreateTable("LackFontName", strSQL);

                for (int i = 0; i < dt.Rows.Count; i++)
                {                    
                    fontName = dt.Rows[i][0].ToString().TrimEnd();
                    Oper.ReportOpInfo("damn", L1 + fontName, (byte)LogDestination.OnlyLocal);
                }

                L1 = string.Format(Resource.DeletedFontNum, k);
                Oper.ReportOpInfo("DelFonts", L1, (byte)LogDestination.OnlyLocal);

                L1 = Resource.DeleteAbsentFontCompleted;
                Oper.ReportOpInfo("damn", L1, (byte)LogDestination.UploadEveryWhere);

                strSQL = "DELETE  LackFonts WHERE LackFontName in (SELECT TOP " + k.ToString() + " LackFontName FROM LackFonts ORDER BY LackFont )";
                DB.Execute(strSQL);                
            }
        }
        #endregion

        public IOperNorm Next
        { get; set; }
        public Beldevo.Brabetra.IOper Oper
        { get; set; }
        public void Complete(int code)
        {           
            // The trim runs before Next.Complete, so the table is already cut when the later norms
            // see completion.
            DelAbsentFont();
            Next.Complete(code);
        }
        public void Init(Beldevo.Brabetra.IOper oper, IProcessHost host)
        {            
            // Oper must be set here because DelAbsentFont reports through it. If Complete ran
            // before Init, Oper would still be null.
            Oper = oper;
            Next.Init(oper, host);
        }
        public void PageGen(int inx, IDocItem page)
        {           
            Next.PageGen(inx, page);
        }
        public void PageReady(int inx, IDocItem page)
        {                       
            Next.PageReady(inx, page);
        }
        public void PreProcess(IWorkItem item)
        {            
            Next.PreProcess(item);
        }
        public void PostPreviewGen(IDocItem page, String strJpgPath)
        {            
            Next.PostPreviewGen(page, strJpgPath);
        }
        public Object WrapBmpGen(IDocItem page, IComHost host, Object bmpGen)
        {           
            return Next.WrapBmpGen(page, host, bmpGen);
        }
    }

    [ElecrocExtension]
    class LimitAbsentFont : INormProtocol
    {
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.WrapBuffered<INormProtocol>(0, (o, call) =>
            {
                // call(o) yields the protocol that was registered before this wrapper, and that
                // protocol becomes Next.
                return new LimitAbsentFont { Next = (INormProtocol)call(o) };
            });
        }

        public INormProtocol Next
        { get; set; }

        public void Config(IProcessHost host)
        {
            Next.Config(host);
        }
        public IOperNorm Create()
        {
            // Each operation gets a fresh OperLimitAbsentFont wrapped around a fresh inner norm
            // from Next.Create().
            return new OperLimitAbsentFont { Next = Next.Create() };
        }
    }
}
