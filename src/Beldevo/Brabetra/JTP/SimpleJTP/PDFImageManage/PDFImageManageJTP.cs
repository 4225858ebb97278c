using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    /// <summary>
    /// 降低分辨率(DropResolution)JTP: 逐个 PDF 文件经 PDFColor 引擎(fzpc.dll)输出低分辨率的 PDF
    /// </summary>
    public class PDFImageManageJTP : SimpleJTP
    {
        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedPDFFile());
            Slave.Install(new PIProcInitial());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());
            Slave.Install(new PITimeInfo());
            Slave.Install(new PIChainAbortTimer());
            Slave.Install(new PIResReload());
            Slave.Install(new PIPreviewGen());
            FilterChain.InstallFilter<IWrapInputV, WrapTicket>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void AddSlave(string host)
        {
            MachineName = host;
            IResCluster res = PluginHelper.Request<IResCluster>(Slave);
            ResPDFColor rc = new ResPDFColor();
            rc.Host = host;
            rc.DongleID = DongleID;
            rc.ModuleName = "fzpc.dll";
            if (!rc.Load())
                throw new COMException();
            res.Add(rc);
        }

        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName, Resource.Param_Error);
        }
    }

    /// <summary>工艺参数里降低分辨率票据的键</summary>
    public class PDFImageManageTicket
    {
        public static readonly string TicketKey = "DropResolution";
    }

    /// <summary>
    /// 降低分辨率的票据: 工艺 JDF 的 DropResolutionParams 的各属性作 /DropResolution 字典的项
    /// (数值与 true/false 原样, 其余作字符串), 放入工艺参数
    /// </summary>
    [Serializable]
    public class WrapTicket : WrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return false;
            item.StepParam().Add(typeof(PDFImageManageTicket), BuildTicket(((OperItem)item.Origin).Jdf));
            return false;
        }

        public static string BuildTicket(XmlDocument jdf)
        {
            var ticket = new StringBuilder("<<\n/DropResolution <<\n");
            var param = (XmlElement)jdf.SelectSingleNode("//DropResolutionParams");
            foreach (XmlAttribute a in param.Attributes.Cast<XmlAttribute>().Where(o => o.Name != "ID" && o.Name != "Class" && o.Name != "Status"))
            {
                double number;
                bool plain = a.Value == "true" || a.Value == "false"
                    || double.TryParse(a.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
                ticket.AppendFormat("/{0} {1}\n", a.Name, plain ? a.Value : "(" + a.Value.Replace(@"\", @"\\") + ")");
            }
            return ticket.Append(">>\n>>\n").ToString();
        }
    }
}
