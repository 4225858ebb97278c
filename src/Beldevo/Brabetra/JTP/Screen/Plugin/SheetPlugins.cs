using System;
using System.Collections;
using System.Linq;
using System.Xml;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 点文件的输出参数(ImageSetterParams): 镜像、阴图、不出空白版、旋转(-1: 按介质自动)
    /// </summary>
    [Serializable]
    public class RipDotParam
    {
        public bool Mirror { get; set; }
        public bool Negate { get; set; }
        public bool NoBlank { get; set; }
        public int Rotate { get; set; }

        /// <summary>属性 FZ_Mirror、FZ_Negative、FZ_NoBlank 与 Rotate(名称未见于代码; 缺省为否与 0)</summary>
        public static RipDotParam FromJDF(XmlDocument doc)
        {
            var e = (XmlElement)doc.DocumentElement.SelectSingleNode(".//ImageSetterParams");
            if (e == null)
                return new RipDotParam();
            return new RipDotParam
            {
                Mirror = e.JDFBool("FZ_Mirror", false),
                Negate = e.JDFBool("FZ_Negative", false),
                NoBlank = e.JDFBool("FZ_NoBlank", false),
                Rotate = e.JDFInt("Rotate", 0),
            };
        }
    }

    /// <summary>
    /// 预分色页面的一个分色(由版面切分而来)
    /// </summary>
    [Serializable]
    public class PresepOrigin
    {
        public string Separation { get; set; }
        public IDocItem Face { get; set; }
    }

    /// <summary>
    /// 版面的产品: 交给切分工艺的那一项(序号为整数者), 工艺的文档以此就绪
    /// </summary>
    public static class PageProduct
    {
        public static void Ready(IWorkItem work, IDocItem product)
        {
            var div = work as IDividedWorkItem;
            while (div != null && !(div.DivideIndex is int))
                div = div.Parent as IDividedWorkItem;
            if (div == null)
                return;
            var doc = ((IExecItem)div.Ancestor()).Product() as IDocAdapter2;
            if (doc != null && !doc.IsReady((int)div.DivideIndex))
                doc.Ready((int)div.DivideIndex, product);
        }
    }

    /// <summary>
    /// 标记参数(FZ_MarkParams 的各属性), 存于 StepParam
    /// </summary>
    [Serializable]
    public class WrapNewMarkParam : WrapExec
    {
        public override int Ordinal
        {
            get { return WrapOrder.JDF; }
        }

        protected override void Wrap(IExecItem item, OperItem oper)
        {
            var marks = new Hashtable();
            var e = (XmlElement)oper.Jdf.DocumentElement.SelectSingleNode(".//FZ_MarkParams");
            if (e != null)
            {
                foreach (XmlAttribute att in e.Attributes)
                    marks[att.LocalName] = att.Value;
            }
            item.StepParam()[typeof(WrapNewMarkParam)] = marks;
        }
    }

    /// <summary>
    /// 标记与输出的度量: 版面框(SizeDict、InputMeasureMedia、文档信息 doc_info), 设备的页面(PageSize、PageBBox)
    /// 与介质(Media、InputDeviceMedia: BmpSize, 否则版面大小, mm), 缩放(Rip 的 Scale); 标记参数入 ParamDict
    /// </summary>
    [Serializable]
    public class PINewMarkGen : RipPlugin
    {
        protected override int FilterOrdinal
        {
            get { return -64; }
        }

        protected override void Prepare(RipHold rip, IWorkItem item, ContextDict context)
        {
            var face = context.Find<IRipWorkInfo>().Face;
            if (face == null || !context.HasRipDict())
                return;
            var dict = context.RipDict();
            float[] box = face.BBox;
            float width = box[2] - box[0], height = box[3] - box[1];
            var host = dict[RipDictKey.Rip] as IDictionary;
            float[] scale = host != null && host[RipDictKey.Scale] is float[] ? (float[])((float[])host[RipDictKey.Scale]).Clone() : new float[] { 1, 1 };
            if (scale[0] <= 0 || scale[1] <= 0)
                scale = new float[] { 1, 1 };

            dict[RipDictKey.InputDict] = new Hashtable { { RipDictKey.InputDeviceScale, scale } };
            dict[RipDictKey.ParamDict] = new Hashtable
            {
                { RipDictKey.InputMeasureMedia, (float[])box.Clone() },
                { "Marks", item.StepParam()[typeof(WrapNewMarkParam)] ?? new Hashtable() },
            };
            dict[RipDictKey.SizeDict] = new Hashtable { { RipDictKey.Size, (float[])box.Clone() } };
            dict[RipDictKey.ScaleDict] = new Hashtable { { RipDictKey.ExtensionScale, (float[])scale.Clone() } };
            dict[RipDictKey.PageDits] = new Hashtable();
            dict[RipDictKey.doc_info] = new Hashtable
            {
                { RipDictKey.doc_bbox, new float[] { 0, 0, width, height } },
                { RipDictKey.doc_offset, new float[] { 1, 1 } },
            };
            var device = dict[RipDictKey.Device] as IDictionary;
            if (device != null)
            {
                float[] media = device[RipDictKey.BmpSize] as float[] ?? new[] { width * 25.4f / 72, height * 25.4f / 72 };
                device[RipDictKey.PageSize] = new[] { width, height };
                device[RipDictKey.PageBBox] = new float[] { 0, 0, 1, 1 };
                device[RipDictKey.Media] = media;
                device[RipDictKey.InputDeviceMedia] = media;
            }
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return null;
        }
    }

    /// <summary>
    /// 版面的旋转: RipDotParam.Rotate 入 RIP 主机的 Rotation(-1: 版面与介质方向不同时转 90 度)
    /// </summary>
    [Serializable]
    public class PIRotateSheet : RipPlugin
    {
        protected override int FilterOrdinal
        {
            get { return -30; }
        }

        public static class Filter
        {
            /// <summary>旋转版面(度); 转 90/270 度时度量框的宽高对调; 返回所转的角度</summary>
            public static int RotateSheet(RipDict dict, IDictionary paramDict, int rotate)
            {
                var measure = (float[])paramDict[RipDictKey.InputMeasureMedia];
                if (rotate == -1)
                {
                    var media = (float[])dict.DeviceDict()[RipDictKey.InputDeviceMedia];
                    float w = measure[2] - measure[0], h = measure[3] - measure[1];
                    rotate = media != null && (w - h) * (media[0] - media[1]) < 0 ? 90 : 0;
                }
                rotate = ((rotate % 360) + 360) % 360;
                if (rotate % 180 != 0)
                    paramDict[RipDictKey.InputMeasureMedia] = new[] { measure[1], measure[0], measure[3], measure[2] };
                var host = dict[RipDictKey.Rip] as IDictionary;
                if (host != null)
                    host[RipDictKey.Rotation] = rotate;
                return rotate;
            }
        }

        protected override void Prepare(RipHold rip, IWorkItem item, ContextDict context)
        {
            if (!context.HasRipDict())
                return;
            var dict = context.RipDict();
            var paramDict = dict[RipDictKey.ParamDict] as IDictionary;
            var dotParam = item.StepDict().Find<RipDotParam>() ?? new RipDotParam();
            if (paramDict != null)
                dotParam.Rotate = Filter.RotateSheet(dict, paramDict, dotParam.Rotate);
        }

        protected override IRipParticipant Participant(RipHold rip, IWorkItem item, ContextDict context)
        {
            return null;
        }
    }
}
