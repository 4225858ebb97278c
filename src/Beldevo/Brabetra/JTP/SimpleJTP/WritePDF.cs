/*
 * Writes one result resource per non-blank item and flows the ids on; two variants add report or
 * pass-through behavior. WritePDF loads the input resource at the item's position and writes the
 * item's PdlFile path through it as a PDF file or a page, according to the input's ResType.
 * WritePreflightPDF also reads the preflight report XML for that input, grades it and stores a
 * PreflightReport that depends on the new result. FlowSurface adds the item data as the id without
 * writing anything. Init must run before WriteRes and FlowOut.
 */
using System;
using System.Collections.Generic;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP.Preflight;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public class WritePDF : IWriteResultRes
    {
        private OperItem _oper;
        protected ResInList _resIn;

        public OperItem Oper
        {
            get { return _oper; }
        }
        
        protected int WritePDFFile(PDFFile resIn,PdlFile file)
        {
            return resIn.WriteResultPDF(file.PathName, this._oper.NodeRowID);
        }
        
        protected int WritePDFPage(PageFile resIn,PdlFile file)
        {
            return resIn.WriteResultPage(file.PathName, this._oper.NodeRowID);
        }
        
        /// <summary>
        /// Item inx and _resIn.ResIn[inx] must refer to the same input; any input that is not
        /// RESTYPE_PDF is cast to PageFile.
        /// </summary>
        protected virtual int GenRes(IDocAdapter doc, int inx)
        {
            int id = 0;
            PdlFile file = (PdlFile)doc[inx].ItemData;
            using (DBContext db = DBContext.Default())
            {
                var res = db.Load(_resIn.ResIn[inx]);
                if (res.ResType == (byte)ResourceType.RESTYPE_PDF)
                {
                    id = WritePDFFile((PDFFile)res,file);
                }
                else
                {
                    id = WritePDFPage((PageFile)res,file);
                }
            }
            return id;
        }

        public void Init(IExecItem input, IDocAdapter doc)
        {
            _oper = (OperItem)input.Origin;
            _resIn = input.StepDict().Find<ResInList>();
        }

        public void WriteRes(IDocAdapter doc, int inx, IList<int> list)
        {
            // Blank items contribute no id, so ids no longer line up with document positions.
            if (doc[inx] is BlankItem)
                return;
            int id = GenRes(doc, inx);
            list.Add(id);
        }

        public void FlowOut(IList<int> res, int result)
        {
            CommitHelper.FlowNext(_oper.NodeRowID, (int)Oper.ProcID, result, res);
        }
    };

    public class WritePreflightPDF : WritePDF
    {
        protected override int GenRes(IDocAdapter doc, int inx)
        {
            string PathName;

            // The result is written first, and the input is reloaded afterwards only to get its
            // path.
            int id = base.GenRes(doc, inx);
            using (DBContext db = DBContext.Default())
            {
                var res = db.Load(_resIn.ResIn[inx]);
                if (res.ResType == (byte)ResourceType.RESTYPE_PDF)
                {
                    PathName = ((PDFFile)res).PathName;
                }
                else
                {
                    PathName = ((PageFile)res).PathName;
                }
            }
            // The report path is built from the input path and the operation, followed by
            // "_Report.XML".
            PathName = Preflight.PreflightName.GenPreflightName(PathName, Oper) + "_Report.XML";
            PreflightReport.Result Res = GetPreflyReport(PathName);
            DBContext.Default().AutoSubmit(DBTrans.RepeatableRead(), db =>
            {
                // The record is found by type and path. On each run its path, grade, job and
                // dependency on the new result are set.
                var PriRes = db.LoadOrCreate<PreflightReport>((byte)ResourceType.RESTYPE_PRIFlIGHT, PathName);
                PriRes.PathName = PathName;
                PriRes.PreflyReport = Res;
                PriRes.AddDependOn(db.Load(id));
                PriRes.SetJobID((int)Oper.JobID);
            }
            );
            return id;
        }

        /// <summary>
        /// An Error detail wins over Warn, and a report with neither is Successed. The resolver is
        /// cleared so the load does not fetch external entities or DTDs.
        /// </summary>
        private PreflightReport.Result GetPreflyReport(string PathName)
        {
            System.Xml.XmlDocument root = new System.Xml.XmlDocument();
            root.XmlResolver = null;
            root.Load(PathName);
            if (root.DocumentElement.SelectNodes(".//PreflightDetail[@Action = 'Error']").Count != 0)
            {
                return PreflightReport.Result.Error;
            }
            if (root.DocumentElement.SelectNodes(".//PreflightDetail[@Action = 'Warn']").Count != 0)
            {
                return PreflightReport.Result.Warn;
            }
            return PreflightReport.Result.Successed;
        }

    };

    public class FlowSurface : IWriteResultRes
    {
        private OperItem Oper { get; set; }

        public void Init(IExecItem input, IDocAdapter doc)
        {
            Oper = (OperItem)input.Origin;
        }

        public void WriteRes(IDocAdapter doc, int inx, IList<int> res)
        {
            // ItemData must be a boxed int; the unboxing cast throws for anything else, and blank
            // items are not skipped here.
            res.Add((int)doc[inx].ItemData);
        }

        public void FlowOut(IList<int> res, int result)
        {
            CommitHelper.FlowNext(Oper.NodeRowID, (int)Oper.ProcID, result, res);
        }
    };

}
