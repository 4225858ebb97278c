using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>处理的结果码</summary>
    public enum FResult
    {
        Basic_OK = 0,
        /// <summary>值未见于代码: 同 SimpleProc.ErrorReturn</summary>
        Basic_FAIL = 1,
    }

    /// <summary>节墨的输入设置(票据的 /Color 与 /InkSave)</summary>
    public class CSInputParams
    {
        public string CMYKIcc;
        public string RGBIcc;
        public int EncounterOverprint;
        public int EncounterTransparency;
        public PCInkSaveParams InkSaveParams;
    }

    /// <summary>节墨的条件</summary>
    public class PCInkSaveParams
    {
        public float WHMixValue;
        public float WHMaxRate;
        public float HWMaxRate;
        public bool NotISWhenShading;
        public bool ApplyToSpot;
        public string SpecificSpot;
        public int Tolerance;
    }

    /// <summary>
    /// PDF 油墨的执行参数: 引擎的处理项(源文件、输出 NodeID_名称_PDFInk.pdf、票据、回调)
    /// </summary>
    [Serializable]
    public class PDFInkParam : BasePDFParam
    {
        private PDFColorItem item;

        public PDFInkParam()
        {
            item = new PDFColorItem();
            item.flags = 0u;
            item.streamIn = null;
        }

        public PDFColorItem Item
        {
            get { return item; }
        }

        public override void ParseParam()
        {
            item.file = SourcePathName;
            item.outfile = DestPathName;
            item.sportTable = "";
        }

        public void SetTicket(string ticket)
        {
            item.ticket = ticket;
        }

        /// <summary>引擎的消息经 PDF Color 的代码表报告</summary>
        public void SetProcCB(IProcCB cb)
        {
            item.callBack = new PDFColor.PCCB { Next = item.callBack, CallBack = cb };
        }

        public override PDFFile Dest()
        {
            string name = string.Join("_", NodeID, Path.ChangeExtension(SourceFileName, null));
            string folder = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
            string outfile = Path.Combine(folder, name + "_PDFInk.pdf");
            Directory.CreateDirectory(folder);
            string[] parts = name.Split('_');
            if (parts.Any(SimplizedFileName.IsPageNumber))
                outfile = Path.Combine(folder, string.Join("_", parts.Select(o => SimplizedFileName.IsPageNumber(o) ? "PDFInk_" + o : o).ToArray()) + ".pdf");
            return PDFFile.Create(outfile, Source.Pages);
        }
    }
}
