/*
 * Combines two progress meters into one reported percentage whenever either of them raises
 * Updated. When there is no previous meter, only the normalizer's value is used.
 */
using System;


namespace Beldevo.Brabetra.JTP.Norm
{
    class ProgressReport
    {
        IOper _oper;
        NormMeter _norm;
        PrevMeter _prev;
        public ProgressReport(IOper oper,NormMeter norm, PrevMeter prev)
        {
            _oper = oper;
            _norm = norm;
            norm.Updated += new EventHandler(Norm_Updated);

            if (prev != null)
            {
                _prev = prev;
                prev.Updated += new EventHandler(Prev_Updated);
            }
        }
        void Report()
        {
            int nor = _norm.Progress();
            // Example: a norm value of 80 and a prev value of 100 give 80*0.45 + 100*0.55 = 91,
            // reported as "PDF Generator/0091"; the cast truncates fractions.
            if (_prev != null)
                nor = (int)(nor * 0.45f + _prev.Progress() * 0.55f);
            _oper.ReportPrg(string.Format("PDF Generator/{0:D4}", nor));
        }
        void Prev_Updated(object sender, EventArgs e)
        {
            Report();
        }

        void Norm_Updated(object sender, EventArgs e)
        {
            Report();
        }
    }
}
