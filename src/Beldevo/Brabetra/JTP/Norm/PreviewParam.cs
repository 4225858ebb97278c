/*
 * Per-step preview settings and collaborators shared by the wrappers, the monitors and
 * PreviewPart. The constructor builds the MonitorPreview, and OnOPOver subscriptions are forwarded
 * straight to it.
 */
using System;
using System.Xml;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class PreviewParam
    {
        public readonly IOper Oper;

        public event EventHandler<NormOPOver> OnOPOver
        {
            add { Monitor.OnOPOver += value; }
            remove { Monitor.OnOPOver -= value; }
        }

        public bool GenPreview = false;//是否产生预览的PDF
        /// <summary>
        /// A value of 100 gives a ticket value of 144 in PreviewPart, and that value scales
        /// linearly with this field.
        /// </summary>
        public int Zoom = 100;//预览比例
        public bool bMergedMultiPagepdf = false;
        public PrevMeter Meter = new PrevMeter();
        public IOperNorm OperNorm;
        public MonitorPreview Monitor;

        public PreviewParam(IOper oper, XmlDocument jdf)
        {
            Oper = oper;
            Monitor = new MonitorPreview(this);
        }

        public void ReportInfo(string info, byte quality)
        {
            Oper.ReportOpInfo(Resource.JTP_Name, info, quality);
        }
    }
}
