/*
 * Collects the per-colour hashes computed during a RIP run and fires them as HashResultArgs.
 * BuildContext replaces the context's page dot policy with a CalcHashPolicy that wraps the
 * original. It also wraps the page dot events in a Trigger whose callback reports the hashes.
 * PostRip and Broken serve as fallbacks. Each reporting path checks _calc first and ReportHash
 * clears it, so once one path has reported, the fallbacks skip.
 */
using Beldevo.Interop;
using Beldevo.Workflow.Process;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process.RIP
{
    /// <summary>
    /// 采集计算过程中得到的MD5值
    /// </summary>
    class HashCalcFilter : RipParticipant
    {
        #region 构造ContextDict内容
        /// <summary>
        /// 进入RIP流程前构造必要的内容
        /// </summary>
        public override void BuildContext(ContextDict context)
        {
            Beldevo.RIP.Local.IPageDotPolicy origPolicy = context.Find<Beldevo.RIP.Local.IPageDotPolicy>();
            RipHold rh = context.Find<RipHold>();
            // The original policy is handed to CalcHashPolicy and the wrapper replaces it in the
            // context, so later lookups of IPageDotPolicy get the hashing policy.
            _calc = COMActivator.Create<Beldevo.RIP.Local.CalcHashPolicy>(rh.CLRHost, origPolicy);
            context[typeof(Beldevo.RIP.Local.IPageDotPolicy)] = _calc;
            //关键在于通过事件屏蔽的处理过程得到结果
            context[typeof(HashCalcFilter)] = this;
            Beldevo.RIP.IPageDotEvents origEvents = context.Find<Beldevo.RIP.IPageDotEvents>();
            // The callback captures this context, so the report is fired on the same context the
            // RIP runs with.
            context[typeof(Beldevo.RIP.IPageDotEvents)] = new Trigger(origEvents) 
            { Call = () => ReportHash(context) };

            base.BuildContext(context);
        }
        private void ReportHash(ContextDict context)
        {
            //draw get result, report
            IDictionary _results = (IDictionary)_calc.SyncRoot;
            int count = _results.Count;
            List<string> cols = new List<string>(count);
            List<byte[]> vals = new List<byte[]>(count);
            // Clearing _calc here is what makes PostRip and Broken skip a second report.
            _calc = null;   //通常不会再重复调用了，节省一点资源
            if (_results != null)
            {
                foreach (DictionaryEntry item in _results)
                {
                    cols.Add((string)item.Key);
                    vals.Add((byte[])item.Value);
                }
            }
            context.Fire(new Beldevo.Brabetra.JTP.DotVerify.HashResultArgs(cols, vals));
        }


        #endregion
        #region 处理事件，报告结果
        /// <summary>
        /// lunch report event 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="result"></param>
        public override void PostRip(ContextDict context, int result)
        {
            // Base processing runs first. The hashes are reported here only if no earlier path has
            // already cleared _calc.
            base.PostRip(context, result);
            if (_calc != null)
            {
                ReportHash(context);
            }
        }
        public override void Broken(ContextDict context, Exception e)
        {
            base.Broken(context, e);
            try
            {
                if (_calc != null)
                {
                    ReportHash(context);
                }
            }
            catch
            {
                // If reporting fails during a broken run, empty lists are still fired, so
                // listeners get a HashResultArgs for this run.
                List<string> cols = new List<string>(0);
                List<byte[]> vals = new List<byte[]>(0);
                _calc = null;
                context.Fire(new Beldevo.Brabetra.JTP.DotVerify.HashResultArgs(cols, vals));
            }
        }
        #region 只用于保证事件被触发
        /// <summary>
        /// 外包屏蔽层以保证事件被触发
        /// </summary>
        private class Trigger : RIP.PageDotEventsWrap
        {
            #region 构造/属性
            public Trigger(Beldevo.RIP.IPageDotEvents next)
                : base(next) { }
            /// <summary>
            /// 完成时调用这个函数，
            /// 通常的场合下使用的是另外一个外包屏蔽，会触发UninitPage
            /// </summary>
            public System.Action Call { private get; set; }
            #endregion

            #region IPageDotEvents 成员
            /// <summary>
            /// 发生在DrawAll之后，在Complete 和 UninitPage之前
            /// 正常情况下是这个事件触发
            /// </summary>
            /// <param name="data"></param>
            public override void DotCompleted(object data)
            {
                // Call is cleared after its first invocation, so a later UninitPage does not
                // report again.
                if (Call != null)
                {
                    Call();
                    Call = null;
                }
                base.DotCompleted(data);
            }
            public override int UninitPage(int pageNo, object data)
            {
                //万一没有触发DotComplete，扫底
                if (Call != null)
                {
                    Call();
                }
                Call = null;
                return base.UninitPage(pageNo, data);
            }
            #endregion
        }
        #endregion
        #endregion
        #region 相关的枚举辅助函数
        ICollection _calc;
        #endregion

        #region IRipParticipant 成员
        public override int Ordinal
        {
            get { return 35; }
        }
        #endregion
    }
}
