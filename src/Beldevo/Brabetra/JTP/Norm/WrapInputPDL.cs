/*
 * Redirects PDL work items to a NormPDL input and enqueues them again.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra.JTP;
using Beldevo;
using Beldevo.Utils;


namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// PAGE 被流水线
    /// </summary>
    [Serializable]
    class WrapInputPDL : IWrapInput
    {
        // NOP，没用
        public bool Acceptable(Type inputType)
        {
            // Always false, so no input type is accepted through this check.
            return false;
        }

        // Wrap 方法
        // IN:  object input       -- 输入PDL文件，IWorkItem
        //      IEnqueue call      -- 回调
        // OUT: true/false y/n 处理过
        public bool Wrap(object input, IEnqueue call)
        {
            //外面类型转换失败的情况
            IWorkItem item = input as IWorkItem;
            // Anything other than an IWorkItem whose Origin is an IDocItem of exactly type PdlFile
            // is rejected with false and left unchanged.
            if (item == null)
            {
                return false;
            }

            //IDocItem
            IDocItem doc = item.Origin as IDocItem;
            if (doc == null)
            {
                return false;
            }

            // PDLFile
            if (doc.ItemType != typeof(PdlFile))
            {
                return false;
            }

            //修改原来的IWrokItem的Input
            item.Input = new NormPDL(new ChaosBuilder(new UnitedDocBuilder(null)));
            // The item now carries a new NormPDL input over a ChaosBuilder and UnitedDocBuilder
            // chain before it is enqueued.
            call.Enqueue(item);

            return true;
        }           
    }
}
