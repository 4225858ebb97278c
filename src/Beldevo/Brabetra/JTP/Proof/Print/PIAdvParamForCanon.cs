/*
 * Plugin that registers itself as an act sink on install and, on every host start, chains an IJP
 * filter. When the step dictionary holds an AdvancedParamForCanon2, that filter copies its paper
 * path, auto cut, media type and name, print direction and quality into the print item's
 * parameters before the base Init runs. Shutdown and Uninstall do nothing.
 */
using System;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Brabetra.JTP.Proof.Print;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class PIAdvParamForCanon2 : IPlugin, IPluginInit
    {
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
            {
                FilterChain.Chain<IIJPFilter>(host.Filters(), new Filter());
            };
        }
        #endregion

        #region IPlugin 成员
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

        class Filter : IJPFilter
        {
            public override int Ordinal { get { return -8; } }

            public override void Init(IWorkItem item, ContextDict ctx, ref PrintItem param)
            {
                ContextDict dict = item.StepDict();
                // Without an AdvancedParamForCanon2 in the step dictionary, the print parameters
                // are left as they are.
                if (dict.Exist<AdvancedParamForCanon2>())
                {
                    AdvancedParamForCanon2 canon = dict.Find<AdvancedParamForCanon2>();
                    param.param.SetInt32(ParamIndex.PaperPath, canon.PaperPath);
                    param.param.SetInt32(ParamIndex.RollCutPaper, canon.AutoCut);
                    param.param.SetInt32(ParamIndex.PaperType, canon.MediaType);
                    param.param.SetString(ParamIndex.PaperName, canon.MediaString);
                    // Convert.ToInt32 turns BiDirection into the integer the parameter set takes.
                    param.param.SetInt32(ParamIndex.PrintDir, Convert.ToInt32(canon.BiDirection));
                    param.param.SetInt32(ParamIndex.PrintQuality, canon.PrintQuality);
                }
                // The settings are written before base.Init is called, so that call receives the
                // updated param.
                base.Init(item, ctx, ref param);
            }
        }
    }
}
