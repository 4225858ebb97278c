using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 结果写回工艺 JDF: 服务器从 JDF 读回其结果的 JTP(陷印、预飞, 023 的 TrapOrPreflightConfig 为其节点
    /// 读 out_Page)在工艺结束前把各产物按输入的次序写进 out_Page 并保存 JDF
    /// </summary>
    [ElecrocExtension]
    public class ResultJDFExt
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Connect<SimpleJTPInitArgs>((o, a) =>
            {
                byte type;
                using (var db = DBContext.Default())
                    type = db.LoadJTP(a.JTPID).JTPType;
                if (type == (byte)JtpType.TRAP || type == (byte)JtpType.PREFLIGHT)
                    WriteOrderedResult<WriteJDFOutput>.InstallFilter(a.JTP.Slave, -12);
            });
        }
    }

    /// <summary>
    /// 把产物写进工艺 JDF 的 out_Page, 与 in_Page 一一对应: 第 i 个输入文件(PIDividedPDFFile 的第 i 项)
    /// 的每个输入项一个 FileSpec, 其文件名是该项的产物(没有产物的项, 没有 FileName)
    /// </summary>
    public class WriteJDFOutput : IWriteResultRes
    {
        private OperItem _oper;
        private XmlElement _runList;
        private List<List<XmlElement>> _inputs;

        public void Init(IExecItem input, IDocAdapter doc)
        {
            _oper = (OperItem)input.Origin;
            _runList = (XmlElement)_oper.Jdf.SelectSingleNode(".//RunList[@ID='out_Page']");
            _inputs = _oper.Jdf.SelectNodes(".//RunList[@ID='in_Page']//FileSpec").Cast<XmlElement>()
                .GroupBy(o => o.GetAttribute("FileName")).Select(o => o.Select(e => (XmlElement)e.ParentNode).ToList()).ToList();
        }

        public void WriteRes(IDocAdapter doc, int inx, IList<int> res)
        {
            if (_runList == null)
                return;
            XmlDocument jdf = _runList.OwnerDocument;
            foreach (XmlElement input in _inputs[inx])
            {
                XmlElement spec = jdf.CreateElement("FileSpec");
                if (!(doc[inx] is BlankItem))
                    spec.SetAttribute("FileName", ((PdlFile)doc[inx].ItemData).PathName);
                XmlElement layout = jdf.CreateElement("LayoutElement");
                if (input.HasAttribute("FZ_PageNo"))
                    layout.SetAttribute("FZ_PageNo", input.GetAttribute("FZ_PageNo"));
                layout.AppendChild(spec);
                XmlElement sep = jdf.CreateElement("RunSeparation");
                sep.AppendChild(layout);
                _runList.AppendChild(jdf.CreateElement("Run")).AppendChild(sep);
            }
        }

        public void FlowOut(IList<int> res, int result)
        {
            if (_runList == null)
                return;
            _runList.SetAttribute("Status", "available");
            _oper.Jdf.Save(_oper.JDFile);
        }
    }
}
