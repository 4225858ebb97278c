/*
 * Gives a division step an ordinal fixed at construction and passes the actual split of a work
 * item into parts to whatever IDivideOper<T> filter the host finds.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP
{
    public interface IDivideOper<T>
    {
        IEnumerable<T> Divide(IWorkItem item, OperItem oper);
    }

    [Serializable]
    public class DivideOper121<T> : DivideOper121Base<T>
    {
        private int _ord;

        public DivideOper121(int ordinal)
        {
            _ord = ordinal;
        }

        public override int Ordinal { get { return _ord; } }

        protected override IEnumerable<T> DivideOper(IWorkItem item, OperItem oper)
        {
            var div = Host.FindFilter<IDivideOper<T>>();
            return div.Divide(item, oper);
        }
    }
}
