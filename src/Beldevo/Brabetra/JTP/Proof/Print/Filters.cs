/*
 * WrapDeviceParam reads DeviceParam from the operation's JDF. It may narrow the media width to the
 * proof size limit and expands the colour pack and tone curve names into paths on a share of this
 * machine. It then writes the result back into the step parameters and returns false without
 * enqueuing anything. PIAdvParamForHP2 adds a print filter to the host's filter chain at each
 * start; that filter copies any AdvancedParamForHP2 settings into the print parameters before the
 * base Init. WrapTIF gives each divided work item that carries an ITiffPage a caption and a
 * generic IJP input, then enqueues it.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Resource.IJP;
    using Beldevo.Brabetra.JTP.Proof.JDF;
    using System.IO;

    public class WrapDeviceParam : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -160;
            }
        }

        public override bool Wrap(Object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
                return false;
            OperItem ope = item.StepDict().Find<OperItem>();
            // The parameters are rebuilt from the JDF on each call and only take effect once
            // stored back into the step dictionary below.
            DeviceParam param = PostProofJDF.GetDeviceParam(ope.Jdf);

            // 输出纸张限制
            if (!param.DisableOutPaper || param.bCombine)
            {
                // Runs unless paper limiting is disabled, and always when bCombine is set. sizes
                // is [0, 0, width, height] in points, built from MeidaInfo[0] and MeidaInfo[1].
                var limit = item.StepDict().Find<Beldevo.Brabetra.JTP.Proof.Rip.ProofLimitSize>();
                float[] sizes = new float[4] { 0, 0, JDFExtension.MM2Point(param.MeidaInfo[0]), JDFExtension.MM2Point(param.MeidaInfo[1]) };
                sizes = limit.LevelSize(sizes, limit.LimitSize(ope.Oper, sizes));
                // The limited width is capped at the original MeidaInfo[0], so it can only shrink;
                // only MeidaInfo[0] is written back in millimetres, and MeidaInfo[1] keeps its
                // value.
                sizes[2] = sizes[2] > JDFExtension.MM2Point(param.MeidaInfo[0]) ? JDFExtension.MM2Point(param.MeidaInfo[0]) : sizes[2];
                param.MeidaInfo[0] = JDFExtension.Point2MM(sizes[2]);
            }
            // "None" in any case means no colour pack. Any other value is a file name that gets
            // the ColorCorrection folder for this JtpID prepended.
            if (string.Compare(param.ColorPackPath, "None", true) != 0)
            {
                param.ColorPackPath = GetColorCorrectionPath(ope.JtpID) + param.ColorPackPath;
            }

            // 网点补偿
            var host = item.Step.Slave;
            var dotGain = PluginHelper.FindFilter<IDotGainCurve>(host);
            string dotGainPath = null;


            // A tone curve name becomes a .pcrv path in the ToneCurve CMYK folder on this
            // machine's share; otherwise the field is set to dotGainPath, which is null at this
            // point.
            if (param.ColorToneCurve != null)
            {
                string url = System.Environment.MachineName;
                // 获取 色调曲线文件路径
                string curvePath = Path.Combine(string.Format(@"\\{0}\Elecroc\Resources\Proof2\ToneCurve\CMYK", url), param.ColorToneCurve + ".pcrv");
                param.ColorToneCurve = curvePath;
            }
            else
            {
                param.ColorToneCurve = dotGainPath;
            }
            // 重置 DeviceParam
            var dict = item.StepParam();
            // Replacing the dictionary entry keyed by type is what makes the adjusted parameters
            // visible to later steps.
            dict[typeof(DeviceParam)] = param;

            // Returns false even after updating the parameters, and the item is not enqueued here.
            return false;
        }
        private static string GetColorCorrectionPath(uint jtpID)
        {
            var url = System.Environment.MachineName;
            var These = string.Format(@"\\{0}\Elecroc\Resources\Proof2\ColorCorrection\{1}\", url, jtpID);
            return These;
        }

        /// <summary>
        /// Writes a binary .tuv curve file named by id into the Temp share and returns its path;
        /// File.Create overwrites any file already there. Each curve is an int point count followed
        /// by x,y float pairs. Without dotGain the curves from curve are written as they are; with
        /// dotGain each of the first four channels is chained with the dot gain data, and the file
        /// ends with a straight composite curve.
        /// </summary>
        private static string CreateToneCurve(string id, string dotGain, Dictionary<string, float[]> curve)
        {
            var machine = Environment.MachineName;
            var dir = string.Format(@"\\{0}\Elecroc\Temp", machine);
            var name = id + ".tuv";
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            using (var outs = new BinaryWriter(File.Create(path)))
            {
                // The NameCMYK names followed by a composite CMYK entry; curve must hold a key for
                // each of them.
                var colors = NameConst.NameCMYK().Concat(Enumerable.Repeat("CMYK", 1));
                if (dotGain == null)
                {
                    foreach (var color in colors)
                    {
                        var p = curve[color];
                        // The count written is the number of x,y pairs: 6 floats give 3.
                        outs.Write(p.Length / 2);
                        foreach (float v in p)
                        {
                            outs.Write((float)v);
                        }
                    }
                    return path;
                }
                using (var ins = new BinaryReader(File.OpenRead(dotGain)))
                {
                    // Reads the dot gain file in the same layout, one block per colour in order.
                    // The inner ToArray makes each channel's floats be read before the next
                    // channel's count.
                    var dotgains = (from n in colors
                                   let num = ins.ReadInt32()
                                   select (from v in Enumerable.Range(0, num * 2)
                                           select ins.ReadSingle()).ToArray()).ToArray();
                    var ny = (from n in colors
                              select curve[n]).ToArray();
                    // Index 4 is the composite CMYK entry in both the dot gain data and the
                    // requested curves.
                    var warpY = CreateCurve(dotgains[4]);
                    var warp_y = CreateCurve(ny[4]);
                    for (int i= 0; i< 4; ++i)
                    {
                        var dg_y = CreateCurve(dotgains[i]);
                        // CombineCurve(a, b) samples a(b(x)), so the final table is composite
                        // request ∘ channel request ∘ composite dot gain ∘ channel dot gain,
                        // refitted as a spline after each step.
                        var dconvy = StdCurve(CombineCurve(warpY, dg_y));
                        var dconvy_y = StdCurve(CombineCurve(CreateCurve(ny[i]), dconvy));
                        var t = CombineCurve(warp_y, dconvy_y);
                        // These are the same x positions CombineCurve sampled, so ctl[k] and t[k]
                        // form matching pairs.
                        var ctl = Beldevo.Brabetra.JTP.Screen.CCurveBase.CtlX;                       
                        outs.Write(t.Length);
                        for (int k = 0; k < t.Length; ++k)
                        {
                            outs.Write(ctl[k]);
                            outs.Write(t[k]);
                        }
                    }
                    // Trailing composite curve of two points, (0,0) and (100,100), written after
                    // the four channel curves.
                    outs.Write(2);
                    outs.Write(0.0f);
                    outs.Write(0.0f);
                    outs.Write(100.0f);
                    outs.Write(100.0f);
                }
            }

            return path;
        }
        private static Beldevo.Brabetra.JTP.Screen.CBSpline StdCurve(float[] y)
        {
            var c = new Beldevo.Brabetra.JTP.Screen.CBSpline();
            c.Control(Beldevo.Brabetra.JTP.Screen.CCurveBase.CtlX, y);
            c.Recalc(); return c;
        }
        private static Beldevo.Brabetra.JTP.Screen.CBSpline CreateCurve(float[] c)
        {
            var b = new Beldevo.Brabetra.JTP.Screen.CBSpline();
            if (c.Length < 4)
            {
                c = new float[] { 0, 100 };
                b.Control(c, c);
            }
            else
            {
                // Even indexes are x values and odd indexes are y values: {0,0,50,60,100,100}
                // gives x {0,50,100} and y {0,60,100}.
                var ca = c.Where((v, inx) => (inx & 1) == 0);
                var cb = c.Where((v, inx) => !((inx & 1) == 0));
                b.Control(ca.ToArray(), cb.ToArray());
            }
            b.Recalc();
            return b;
        }
        /// <summary>
        /// Samples c1(c2(x)) at every CtlX position, giving one value per control x.
        /// </summary>
        private static float[] CombineCurve(Beldevo.Brabetra.JTP.Screen.CBSpline c1, Beldevo.Brabetra.JTP.Screen.CBSpline c2)
        {
            return (from x in Beldevo.Brabetra.JTP.Screen.CCurveBase.CtlX
                    select c1.Map(c2.Map(x))).ToArray();
        }
    }

    
    /// <summary>
    /// 打印优化
    /// </summary>
    [Serializable]
    public class PIAdvParamForHP2 : IPlugin, IPluginInit
    {
        /// <summary>
        /// Chaining is done on every host Starting event, so the filter joins the chain each time
        /// the host starts.
        /// </summary>
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(PluginHelper.Filters(host), new Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class Filter : Beldevo.Workflow.Process.IJP.IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -8;
                }
            }
            /// <summary>
            /// Runs only when the step dictionary holds AdvancedParamForHP2, and base.Init always
            /// runs afterwards with the values set.
            /// </summary>
            public override void Init(IWorkItem item, ContextDict ctx, ref Beldevo.Color.IJP.PrintItem param)
            {
                ContextDict dict = item.StepDict();
                if (dict.Exist<AdvancedParamForHP2>())
                {
                    AdvancedParamForHP2 advance = dict.Find<AdvancedParamForHP2>();
                    // Convert.ToInt32 turns the boolean options into 1 for true and 0 for false.
                    param.param.SetInt32(ParamIndex.BIDIRECTION, Convert.ToInt32(advance.BiDirection));
                    param.param.SetInt32(ParamIndex.AUTOCUT, Convert.ToInt32(advance.AutoCut));
                    param.param.SetInt32(ParamIndex.INKTYPE, advance.InkType);
                    param.param.SetInt32(ParamIndex.PRINTQUALITY, advance.PrintQuality);
                    param.param.SetInt32(ParamIndex.PRINTSPEED, advance.PrintSpeed);
                    param.param.SetInt32(ParamIndex.PRINTPASS, advance.PrintPass);
                    
                }
                base.Init(item, ctx, ref param);
            }
        }
    }

    [Serializable]
    public class WrapTIF : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return 128;
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            // Anything other than a divided work item carrying an ITiffPage is left alone and
            // false is returned.
            IDividedWorkItem item = input as IDividedWorkItem;
            if (item == null)
                return false;
            var page = ExecHelper.DocItemData<ITiffPage>(item);
            if (page == null)
                return false;
            // The caption is the SourceFile that ParseTIFList derived from the separation file
            // names.
            item.Caption = page.SourceFile;
            item.Input = new Beldevo.Workflow.Process.IJP.GenericIJP();
            call.Enqueue(item);
            return true;
        }
    }
}
