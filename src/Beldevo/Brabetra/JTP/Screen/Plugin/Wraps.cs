using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using Beldevo.Brabetra.JTP.Screen.JDF;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 工艺的输入过滤器: 只处理工艺(IExecItem), 处理后交给下一个
    /// </summary>
    [Serializable]
    public abstract class WrapExec : WrapInputV
    {
        protected abstract void Wrap(IExecItem item, OperItem oper);

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            var oper = item == null ? null : item.Origin as OperItem;
            if (oper != null)
            {
                Wrap(item, oper);
            }
            return false;
        }
    }

    /// <summary>
    /// 点文件目录: 本 JTP 的作业点文件目录(RipHostSvc.JobBmpPath), 存于 StepParam;
    /// 点参数取自 JDF, 除非此前的参数(如规范化的点验证)已给出
    /// </summary>
    [Serializable]
    public class WrapDotParam : WrapExec
    {
        public override int Ordinal
        {
            get { return WrapOrder.JDF + 1; }
        }

        protected override void Wrap(IExecItem item, OperItem oper)
        {
            IComHost host = COMActivator.CreateInprocHost();
            item.StepParam()[typeof(WrapDotParam)] = host.CLRHost().HostSvc("JobBmpPath", oper.JtpID, oper.JobID.ToString("x8"));
            if (!item.StepParam().Contains(typeof(RipDotParam)))
                item.StepParam()[typeof(RipDotParam)] = RipDotParam.FromJDF(oper.Jdf);
        }
    }

    /// <summary>
    /// 加网参数: RIP 参数(设备、RIP 主机、网屏、方正项)、各分色网点与输出颜色, 存于 StepParam
    /// </summary>
    [Serializable]
    public class WrapScreenParam : WrapExec
    {
        public override int Ordinal
        {
            get { return WrapOrder.JDF; }
        }

        protected override void Wrap(IExecItem item, OperItem oper)
        {
            XmlDocument doc = oper.Jdf;
            var dict = new Hashtable();
            dict[RipDictKey.Device] = TicketJDF.DeviceDict(doc);
            dict[RipDictKey.Host] = TicketJDF.GetRipDict(doc);
            dict[RipDictKey.Screen] = TicketJDF.GetScreenDict(doc);
            TicketJDF.FillBeldevoDict(doc, dict);
            var param = item.StepParam();
            param[typeof(RipDict)] = dict;
            param[typeof(ScreenInfo)] = TicketJDF.AllScreenInfo(doc);
            var colorants = (IEnumerable)item.RipParam().DeviceDict()[RipDictKey.Colorant];
            param[typeof(ColorantNames)] = new ColorantNames { Names = colorants.Cast<RipDictKey>().Select(o => o.ToString()).ToArray() };
        }
    }

    /// <summary>
    /// 专色策略(ScreeningParams 的 SpotColorSelector/SpotInfo): 专色 -> 替换色或 CMYK, 存于 StepParam,
    /// 并入设备的专色控制表
    /// </summary>
    [Serializable]
    public class PISpotPolicy : WrapExec
    {
        public static object SpotRuleKey()
        {
            return typeof(PISpotPolicy);
        }

        public override int Ordinal
        {
            get { return WrapOrder.JDF + 1; }
        }

        protected override void Wrap(IExecItem item, OperItem oper)
        {
            var rules = new Dictionary<string, SpotPolicy>();
            foreach (XmlElement e in oper.Jdf.DocumentElement.SelectNodes(".//ScreeningParams/SpotColorSelector[SpotInfo]"))
            {
                var info = (XmlElement)e.SelectSingleNode("SpotInfo");
                var rule = new SpotPolicy();
                switch (info.JDFInt("FZ_OutType"))
                {
                    case 0:
                        rule.cmyk = new[] { "FZ_Cyan", "FZ_Magenta", "FZ_Yellow", "FZ_Black" }.Select(o => info.JDFFloat(o)).ToArray();
                        break;
                    case 1:
                        rule.replaced = info.GetAttribute("FZ_ReplaceBy");
                        break;
                }
                rules[e.GetAttribute("spotSeparation")] = rule;
            }
            item.StepParam()[SpotRuleKey()] = rules;
            var control = (IDictionary)item.RipParam().DeviceDict()[RipDictKey.SpotSeparationControlTable];
            foreach (var rule in rules.Where(o => o.Value.replaced != null))
            {
                control[rule.Key] = rule.Value.replaced;
            }
        }
    }

    /// <summary>
    /// 高保真色(Hi-Fi): JDF 的 ColorantParams 中的红、绿、蓝、橙版为输出颜色, 而非专色
    /// </summary>
    [Serializable]
    public class WrapHiFi : WrapExec
    {
        static readonly RipDictKey[] HiFi = { RipDictKey.Red, RipDictKey.Green, RipDictKey.Blue, RipDictKey.Orange };

        public override int Ordinal
        {
            get { return WrapOrder.JDF + 2; }
        }

        protected override void Wrap(IExecItem item, OperItem oper)
        {
            var names = oper.Jdf.DocumentElement.SelectNodes(".//ColorantControl/ColorantParams/SeparationSpec").Cast<XmlElement>()
                .Select(o => o.GetAttribute("SeparationName")).ToList();
            var hifi = HiFi.Where(o => names.Contains(o.ToString())).ToArray();
            if (hifi.Length == 0 || !item.StepParam().Contains(typeof(RipDict)))
                return;
            var device = item.RipParam().DeviceDict();
            var colorants = ((IEnumerable)device[RipDictKey.Colorant]).Cast<RipDictKey>().Concat(hifi).ToArray();
            device[RipDictKey.Colorant] = colorants;
            device[RipDictKey.SeparationOrder] = colorants.Cast<object>().ToArray();
            item.StepParam()[typeof(ColorantNames)] = new ColorantNames { Names = colorants.Select(o => o.ToString()).ToArray() };
        }
    }

    /// <summary>
    /// 工艺的进度: 各版面完成时报告(IOper.ReportPrg)
    /// </summary>
    [Serializable]
    public class WrapProgress : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public override int Ordinal
        {
            get { return WrapOrder.JDF + 3; }
        }

        bool CallNext(object input, IEnqueue call)
        {
            return Next != null && Next.Wrap(input, call);
        }

        public bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return CallNext(input, call);
            if (!CallNext(input, call))
                return false;
            var divided = item.Input as IDividedInput;
            if (divided == null)
                return true;
            var oper = (OperItem)item.Origin;
            int total = divided.Divided.Count, finish = 0;
            ItemStatusChanged report = (o, a) =>
            {
                if (WorkItem.IsCompleted(a.Changed))
                    oper.Oper.ReportPrg(string.Format("Screen/{0:D4}", Interlocked.Increment(ref finish) * 100 / total));
            };
            foreach (IWorkItem work in divided.Divided)
                work.StatusChanged += report;
            return true;
        }

        public bool Acceptable(Type inputType)
        {
            return Next != null && Next.Acceptable(inputType);
        }
    }

    /// <summary>
    /// 仍为预分色的版面(未经 DividePresep 分开)不能加网: 报告并以失败结束
    /// </summary>
    [Serializable]
    public class WIFailPresep : WrapInputV
    {
        public override int Ordinal
        {
            get { return WrapOrder.DivPresep + 1; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IWorkItem;
            ISheetFace face;
            if (item == null || !item.DocItemData(out face) || !face.IsSep())
                return false;
            var oper = (OperItem)item.Ancestor().Origin;
            oper.Report("Screen", string.Format("{0}: pre-separated page", face.FaceName), 2);
            item.Complete(ItemStatus.Faulted);
            return true;
        }
    }

    /// <summary>
    /// 版面交给 RIP: 工作项的输入为 RIP 的消费者(GenericRIP, 经 RIP 过滤链), 入队
    /// </summary>
    [Serializable]
    public class WrapSheetFace : WrapInputV
    {
        public override int Ordinal
        {
            get { return WrapOrder.Process; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IWorkItem;
            var doc = item == null ? null : item.Origin as IDocItem;
            if (doc == null || !(doc.ItemData is ISheetFace))
                return false;
            item.Input = new GenericRIP(new FilterSink());
            call.Enqueue(item);
            return true;
        }
    }
}
