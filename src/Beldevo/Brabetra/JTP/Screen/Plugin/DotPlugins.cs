using System;
using System.Collections;
using System.IO;
using System.Linq;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.RIP.Local;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 一个版面的点文件: 路径前缀(点文件目录\版面名)与各分色文件的命名(页号, 分色序号, 分色名)
    /// </summary>
    public class DotFiles
    {
        public string Prefix;
        public Func<int, int, string, string> Name;

        public static string PrefixOf(ContextDict context)
        {
            var work = context.Find<IRipWorkInfo>();
            return Path.Combine((string)work.Work.StepParam()[typeof(WrapDotParam)], work.Face.FaceName);
        }
    }

    /// <summary>
    /// 点文件的缺省策略: 其它插件未定策略时, 以不压缩的 TIFF 保存各分色(SaveTIFPlugin)
    /// </summary>
    [Serializable]
    public class PIBmpPolicy : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 12,
                Build = ctx =>
                {
                    if (ctx.Exist(typeof(IPageDotPolicy)) || ctx.Exist(SaveTIFPlugin.ParamKey()))
                        return;
                    string prefix = DotFiles.PrefixOf(ctx);
                    ctx[SaveTIFPlugin.ParamKey()] = prefix;
                    ctx[typeof(DotFiles)] = new DotFiles { Prefix = prefix, Name = (page, pane, color) => SaveTIFPlugin.FormatTIFName(prefix, page, pane) };
                },
            };
        }
    }

    /// <summary>
    /// 点文件为 TIFF(1 位 LZW): 版面名.页号_分色名.tif
    /// </summary>
    [Serializable]
    public class PIGenTIFF : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 8,
                Build = ctx =>
                {
                    string prefix = DotFiles.PrefixOf(ctx), format = Path.GetFileName(prefix) + ".{0:D4}_{1}.tif";
                    ctx[typeof(IPageDotPolicy)] = new TiffFilePolicy(Path.GetDirectoryName(prefix), format);
                    ctx[typeof(DotFiles)] = new DotFiles
                    {
                        Prefix = prefix,
                        Name = (page, pane, color) => Path.Combine(Path.GetDirectoryName(prefix), string.Format(format, page, color)),
                    };
                },
            };
        }
    }

    /// <summary>
    /// 点文件为 FMP(带缩略图, 专色带其 CMYK): 版面名.页号.分色序号.fmp
    /// </summary>
    [Serializable]
    public class PIGenPepFMP : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 8,
                Build = ctx =>
                {
                    string prefix = DotFiles.PrefixOf(ctx);
                    var policy = new Beldevo.Brabetra.JTP.Screen.FmpPolicy(prefix) { PackFormat = 2 };
                    policy.SetSpotItemList(ctx.Find<IRipWorkInfo>().Face.SpotList
                        .ToDictionary(o => o.SpotName, o => new[] { o.C, o.M, o.Y, o.K }));
                    ctx[typeof(IPageDotPolicy)] = policy;
                    ctx[typeof(DotFiles)] = new DotFiles { Prefix = prefix, Name = (page, pane, color) => string.Format("{0}.{1}.{2}.fmp", prefix, page, pane) };
                },
            };
        }
    }

    /// <summary>
    /// 点文件为 EMP(FMP 打包): 版面名.页号.分色序号.emp
    /// </summary>
    [Serializable]
    public class PIGenEMP : RipPlugin
    {
        [Serializable]
        class EmpPolicy : IPageDotPolicy
        {
            public string Prefix;
            [NonSerialized]
            int _pageNo, _paneNo;

            public void InitPage(ref PageBmpInfo info)
            {
                _pageNo = (int)info.LogicPage;
                _paneNo = 0;
            }

            public void UninitPage(int pageNo)
            {
            }

            public IRipDotSave CreatePane(string name)
            {
                var param = new PackParam { pathName = string.Format("{0}.{1}.{2}.emp", Prefix, _pageNo, _paneNo++), reserve = 1 };
                return (IRipDotSave)new FMPUtilsClass().SaveFile(ref param);
            }
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 8,
                Build = ctx =>
                {
                    string prefix = DotFiles.PrefixOf(ctx);
                    ctx[typeof(IPageDotPolicy)] = new EmpPolicy { Prefix = prefix };
                    ctx[typeof(DotFiles)] = new DotFiles { Prefix = prefix, Name = (page, pane, color) => string.Format("{0}.{1}.{2}.emp", prefix, page, pane) };
                },
            };
        }
    }

    /// <summary>
    /// 收集各分色写成的点文件(PaneReadyArgs)为 TiffPage; 加网成功则报出其产品(RipProductArgs)
    /// </summary>
    [Serializable]
    public class PIBuildTIF : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            var face = context.Find<IRipWorkInfo>().Face;
            var tiff = new TiffPage { SourceFile = face.Pages[0].PathName, PageNo = face.Pages[0].PageNo + 1 };
            context[typeof(TiffPage)] = tiff;
            return new Step
            {
                Order = 0x44,
                Build = ctx => ctx.Connect<PaneReadyArgs>((o, a) =>
                    tiff.AddPlate(PlateFile.New(a.Color, ctx.Find<DotFiles>().Name(a.PageNo, a.ColorNo, a.Color)))),
                Post = (ctx, result) =>
                {
                    if (result == 0)
                        rip.Host.Signal.Raise(new RipProductArgs { Product = ProductItemAct.Activate(tiff), Work = item, Result = ItemStatus.Succeed });
                },
            };
        }
    }

    /// <summary>
    /// 空白的分色不出点文件(BlankFilter)
    /// </summary>
    [Serializable]
    public class PIBlankiller : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 0x30,
                Param = (ContextDict ctx, ref RipItem param) =>
                    param.pageBitmap = rip.CLRHost.Create<BlankFilter>(param.pageBitmap),
            };
        }
    }

    /// <summary>
    /// 加网失败时删除已写的点文件
    /// </summary>
    [Serializable]
    public class PIDeleteOnFail : RipPlugin
    {
        static void Delete(ContextDict context)
        {
            var tiff = context.Find<TiffPage>();
            if (tiff == null)
                return;
            foreach (string color in tiff.Colors)
                File.Delete(tiff[color].PathName);
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = 0x46,
                Post = (ctx, result) =>
                {
                    if (result != 0)
                        Delete(ctx);
                },
                Fail = (ctx, e) => Delete(ctx),
            };
        }
    }

    /// <summary>
    /// 中止后 RIP 在时限内未结束则终止 RIP 主机(ForcedAbortArgs)
    /// </summary>
    [Serializable]
    public class PIForcedAbort : RipPlugin
    {
        const int Timeout = 6413;

        protected override void Prepare(RipHold rip, IWorkItem item, ContextDict context)
        {
            item.ChainAbortTimer(o =>
            {
                rip.Rip.Kill();
                rip.Host.Signal.Raise(new ForcedAbortArgs());
            }, Timeout);
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return null;
        }
    }

    /// <summary>
    /// 加网的跟踪记录(主机的 TraceSource)
    /// </summary>
    [Serializable]
    public class PITraceDef : RipPlugin
    {
        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            var trace = rip.Host.FindTrace();
            var face = context.Find<IRipWorkInfo>().Face;
            return new Step
            {
                Order = 0x48,
                Build = ctx => trace.TraceInfoSafe("RIP {0}", face.FaceName),
                Post = (ctx, result) => trace.TraceInfoSafe("RIP {0}: {1}", face.FaceName, result),
            };
        }
    }

    /// <summary>
    /// 版面的通知: 报告加网的版面; PEP 加网(163)的票据请 RIP 处理 PEP 保护的页面
    /// </summary>
    [Serializable]
    public class PISheetNotify : RipPlugin
    {
        public bool IsPEP { get; set; }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return new Step
            {
                Order = -60,
                Build = ctx =>
                {
                    var work = ctx.Find<IRipWorkInfo>();
                    work.Oper.Report("Screen", string.Format("Sheet {0}: {1} page(s)", work.Face.FaceName, work.Face.Pages.Length), 3);
                    if (IsPEP)
                    {
                        var dict = ctx.RipDict();
                        dict[RipDictKey.Beldevo] = new Hashtable { { "PEP", true } };
                    }
                },
            };
        }
    }

    /// <summary>
    /// 局部加网的参数(ScreeningParams 的 FZ_PartialScreenParams)
    /// </summary>
    public enum PartScreenParams
    {
        // 值未见于代码
        Job_Curves = 0,
        Graphic_JobCurves = 1,
    }

    /// <summary>
    /// 工艺输出的状态(IOper.OpPageOver)
    /// </summary>
    public enum RunListStatus
    {
        // 值未见于代码
        dot_plates = 1,
    }
}
