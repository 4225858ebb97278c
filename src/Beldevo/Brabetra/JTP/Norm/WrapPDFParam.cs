/*
 * Adds dot-verification parameters to an execution step. When the step's JDF is laid out one file
 * per page, Wrap instead returns true without adding anything.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using System.Xml;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.DotVerify;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class WrapDotVerifyParam : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem work = input as IExecItem;
            if (work == null) return false;

            // The origin is cast directly, so an origin that is not an OperItem throws here.
            OperItem origin = (OperItem)work.Origin;
            XmlDocument doc = origin.Jdf;
            if (ParseFilePerPage.IsFilePerPage(doc))
            {
                //如果是分页排版,没必要增加点验证相关参数,直接返回
                return true;
            }

            // Each entry is keyed by its type: RipDict gets its default value, the others get
            // empty collections or stores with dot verification on and clearing and regeneration
            // off, and then the method returns false.
            work.StepParam().Add(typeof(RipDict), default(RipDict));
            work.StepParam().Add(typeof(ScreenInfo), new List<ScreenInfo>());
            work.StepParam().Add(typeof(HashStore), new HashStore { IsDotVerify = true, IsClear = false, IsRegen = false });
            work.StepParam().Add(typeof(Dictionary<string, InfoStore>), new Dictionary<string, InfoStore>());
            work.StepParam().Add(typeof(Dictionary<string, Boolean>), new Dictionary<string, Boolean>());
            work.StepParam().Add(typeof(RipDotParam), new RipDotParam { Mirror = false, Negate = false, NoBlank = false, Rotate = 0 });
            return false;
        }
    }
}
