using System;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    /// <summary>
    /// PDF 工具的参数(JDF 的 PDFToolsParams): FZ_ZoomMode(0 不缩放, 1 按比例, 2 适应 FZ_Width x FZ_Height, 毫米;
    /// FZ_FigPage 等比适应), FZ_ScaleMode(0 等比 FZ_Scale, 1 FZ_ScaleX/FZ_ScaleY, 百分比), FZ_SpotType(0 无,
    /// 1/2 专色由 PDFColor 引擎转换, 3 Pantone 名称替换: FZ_SpotPostfix 加后缀 FZ_Suffix), FZ_Gray(转为灰度);
    /// 引擎的处理项: 缩放结果(或源文件)到 NodeID_名称_PDFTools.pdf
    /// </summary>
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        private PDFColorItem item;

        public PDFParam()
        {
            item = new PDFColorItem();
            item.flags = 0;
            item.streamIn = null;
        }

        public PDFColorItem Item
        {
            get { return item; }
        }

        public int ZoomMode { get; private set; }
        public int ScaleMode { get; private set; }
        public float Scale { get; private set; }
        public float ScaleX { get; private set; }
        public float ScaleY { get; private set; }
        /// <summary>适应的宽高, 点</summary>
        public float Width { get; private set; }
        public float Height { get; private set; }
        public bool FigPage { get; private set; }
        public int SpotType { get; private set; }
        public bool SpotPosfix { get; private set; }
        public string Suffix { get; private set; }
        public bool Conv2Gray { get; private set; }

        public override void ParseParam()
        {
            var e = (XmlElement)Oper.Root.SelectSingleNode(".//PDFToolsParams");
            ZoomMode = e.JDFInt("FZ_ZoomMode");
            ScaleMode = e.JDFInt("FZ_ScaleMode");
            Scale = e.JDFFloat("FZ_Scale");
            ScaleX = e.JDFFloat("FZ_ScaleX");
            ScaleY = e.JDFFloat("FZ_ScaleY");
            Width = e.JDFFloat("FZ_Width") * 72 / 25.4f;
            Height = e.JDFFloat("FZ_Height") * 72 / 25.4f;
            FigPage = e.JDFBool("FZ_FigPage");
            SpotType = e.JDFInt("FZ_SpotType");
            SpotPosfix = e.JDFBool("FZ_SpotPostfix");
            Suffix = e.GetAttribute("FZ_Suffix");
            Conv2Gray = e.JDFBool("FZ_Gray");
            item.file = SourcePathName;
            item.outfile = DestPathName;
            item.sportTable = "";
        }

        public void SetTicket(string ticket)
        {
            item.ticket = ticket;
        }

        public void SetProcCB(IProcCB cb, SoptColorParam[] soptColorParams)
        {
            item.callBack = new PCCB { Next = item.callBack, CallBack = cb, SoptColorParams = soptColorParams };
        }

        public override PDFFile Dest()
        {
            string name = string.Join("_", NodeID, Path.ChangeExtension(SourceFileName, null));
            string folder = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
            string[] parts = name.Split('_');
            if (parts.Any(SimplizedFileName.IsPageNumber))
                name = string.Join("_", parts.Select(o => SimplizedFileName.IsPageNumber(o) ? "PDFTools_" + o : o).ToArray());
            else
                name += "_PDFTools";
            return PDFFile.Create(Path.Combine(folder, name + ".pdf"), Source.Pages);
        }
    }

    /// <summary>PDF 工具的处理</summary>
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            return new PDFToolsProc(hold, ref item).Process();
        }
    }
}
