/*
 * Serves as a chained input filter. For each IExecItem it parses the originating OperItem's input
 * resource IDs through IParseResInList. It stores the IDs as a ResInList step parameter and then
 * passes the input down the chain. Any other input passes through untouched.
 */
using System;
using System.Collections.Generic;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf;
using Beldevo.Workflow.Process;
using Beldevo.Collections;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP
{
    [Serializable]
    public class WrapResInList : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        public static IWrapInputV Create(int ord)
        { return new WrapResInList(ord); }

        protected WrapResInList(int ord)
        { _ord = ord; }

        private int _ord;

        public override int Ordinal
        { get { return _ord; } }

        #region IWrapInputV Members

        public bool Acceptable(Type inputType)
        { return Next.Acceptable(inputType); }

        public bool Wrap(Object input, IEnqueue call)
        {
            IExecItem execInput = input as IExecItem;
            if (null == execInput)
            { return Next.Wrap(input, call); }
            // Origin must be an OperItem; any other origin makes this cast throw
            // InvalidCastException.
            OperItem oper = (OperItem)execInput.Origin;
            IParseResInList parser = ExtPoint.Services.Find<IParseResInList>();
            IList<int> ins = parser.Parse(oper);
            // A null list stops processing with ArgumentException, so later filters never see this
            // input.
            if (null == ins)
            { throw new ArgumentException("JDF has no ResID"); }
            execInput.StepParam().Add(typeof(ResInList), new ResInList { ResIn = ins });
            return Next.Wrap(input, call);
        }
        #endregion
    }
}
