/*
 * Adds a RIP filter that chains a Participant behind the base participant. Before the base builds
 * the RIP context, the participant scales the document bounding box by the document offset and
 * widens or shrinks it by a negative blank offset. It passes the box through the proof size limit
 * and, when the limit narrows the width, shrinks the printing box width in place by the same
 * ratio. Finally it moves the offset from the document info into the postscript section.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beldevo.Color;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Collections;
using Beldevo.Utils;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    /// <summary>
    /// 拼版打样常规通知
    /// </summary>
    [Serializable]
    public class PISheetNotify : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(host.Filters(), new Filter());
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

        #endregion

        #region FILTER&PARTICIPANT

        class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                // Each item gets its own participant, which keeps the item to read DeviceParam and
                // ProofLimitSize from.
                return FilterChain.Chain(base.Init(rip, item, context), new Participant(item));
            }
        }

        class Participant : RipParticipant
        {
            override public int Ordinal
            {
                get { return 15; }
            }

            override public void BuildContext(ContextDict context)
            {
                // The bounding box is adjusted before the base context is built, so later steps
                // see the new values.
                IRipWorkInfo work = context.Find<IRipWorkInfo>();
                ReportBBox(RipDictHelper.RipDict(context), work.Oper);
                base.BuildContext(context);
            }

            IWorkItem _item;
            public Participant(IWorkItem item)
            {
                _item = item;
            }
            private void ReportBBox(RipDict dict, OperItem oper)
            {
                DeviceParam dp = _item.StepDict().Find< DeviceParam>();               
                ProofLimitSize limitSize = _item.StepDict().Find< ProofLimitSize>();   

                IDictionary  RipPostscriptInfo = (IDictionary)dict[(RipDictKey)19];
                IDictionary DocInfo = (IDictionary)dict[RipDictKey.doc_info];
                float[] offset = (float[])DocInfo[RipDictKey.doc_offset];

                //Offset           
                float[] printingBox=(float[])DocInfo[RipDictKey.doc_bbox];
                float[] bbox=new float[4];
           
                // X coordinates (indices 0 and 2) use offset[0], and Y coordinates use offset[1].
                // For example, a box of [0,0,600,800] with an offset of [0.5,0.5] gives
                // [0,0,300,400].
                bbox[0] = printingBox[0] * offset[0] ;
                bbox[2] = printingBox[2] * offset[0] ;
                bbox[1] = printingBox[1] * offset[1] ;
                bbox[3] = printingBox[3] * offset[1] ;

                // Only a negative blank offset changes the right edge; for example, -20 turns 300
                // into 280.
                if (dp.fBlank[0] < 0) bbox[2] +=dp.fBlank[0];

                // The width is captured after the blank adjustment, so the ratio below measures
                // only what LimitSize changes.
                float bboxW_Point = bbox[2];

                bbox = limitSize.LimitSize(oper.Oper, bbox);

                // For example, if the limit cuts 280 to 140, the ratio is 0.5 and printingBox[2]
                // is halved. When the ratio is 1 or more, the box is left as it is.
                float ratio = bbox[2] / bboxW_Point;
                if (ratio < 1.0f)
                {
                    // printingBox is the array stored in DocInfo, so this edit changes the
                    // document's bounding box itself.
                    printingBox[2] = printingBox[2] * ratio;
                }

                // The offset is moved, not copied: it stays only in the postscript section.
                DocInfo.Remove(RipDictKey.doc_offset);
                RipPostscriptInfo[RipDictKey.doc_offset] = offset;
            }
        }

        #endregion


    }
}
