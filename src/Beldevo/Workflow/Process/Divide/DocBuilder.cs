/*
 * Chains document builders that each pass Initiate, Complete, Product, Ready and Updated on to the
 * next builder. For each divided part, UnitedDocBuilder reports the part's start, its items and
 * its completion to the united product of the execution scope. The builder for part 0 also submits
 * the united adapter once to every successor of its execution step. ExecProduct pairs a document
 * adapter with an execution log.
 */
using System;

using Beldevo.Workflow.Document;
using Beldevo.PlatformServices;
using Beldevo.Workflow.Process;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// 文档建造链
    /// </summary>
    [Serializable]
    public abstract class DocBuilder :IDocBuilder
    {
        /// <summary>
        /// The next builder in the chain; null ends it, and every call except Product then stops
        /// here.
        /// </summary>
        private IDocBuilder _next;

        protected DocBuilder()
        {
        }

        protected DocBuilder(IDocBuilder next)
        {
            _next = next;
        }

        public IDocBuilder Next
        {
            get { return _next; }
            protected set { _next = value; }
        }

        #region IDocBuilder Members

        public virtual void Initiate(IDocOrigin origin)
        {
            if (_next != null)
            {
                _next.Initiate(origin);
            }
        }

        public virtual void Complete(IDocOrigin origin)
        {
            if (_next != null)
            {
                _next.Complete(origin);
            }
        }

        public virtual IDocItem2 Product(int inx)
        {
            // Product is delegated without a null check, so a builder whose Next is null throws
            // NullReferenceException here unless it overrides Product.
            return _next.Product(inx);
        }

        public virtual void Ready(int inx,IDocItem2 item)
        {
            if (_next != null)
            {
                _next.Ready(inx,item);
            }
        }

        public virtual void Updated(int inx, IDocItem2 item)
        {
            if (_next != null)
            {
                _next.Updated(inx, item);
            }
        }
        #endregion
    }

    /// <summary>
    /// 分离的复合文档建造者
    /// </summary>
    [Serializable]
    public class UnitedDocBuilder : DocBuilder
    {
        /// <summary>
        /// Per-run state that is not serialized: the united product, this builder's part index,
        /// and, for part 0 only, the step whose successors still have to be submitted.
        /// </summary>
        [NonSerialized]
        private IUnitedProduct _product;
        [NonSerialized]
        private int _partInx;
        [NonSerialized]
        private IExecStep _step;

        public UnitedDocBuilder(IDocBuilder next)
            : base(next)
        { }

        public override void Initiate(IDocOrigin origin)
        {
            IDividedWorkItem item = (IDividedWorkItem)origin.Origin;
            // DivideIndex is cast to int and identifies this part within the united product.
            _partInx = (int)item.DivideIndex;
            // Only part 0 keeps the step, so only its builder ever submits to the successors.
            if (_partInx == 0)
                _step = origin.Scope.Step;

            // The product is looked up from the scope, and each part reports into the product
            // found there.
            _product = (IUnitedProduct)ExecHelper.Product(origin.Scope);
            _product.PartStart(_partInx, origin.Adapter);

            base.Initiate(origin);
        }

        public override void Complete(IDocOrigin origin)
        {
            _product.PartReady(_partInx, origin.Adapter);
            // Chain runs on the first Complete, Ready or Updated of part 0, so successors receive
            // the united adapter as soon as part 0 produces anything; later calls find _step null.
            if (_step != null)
                Chain();
            base.Complete(origin);
        }


        public override void Ready(int inx,IDocItem2 item)
        {
            _product.ItemReady(_partInx, item, inx);
            if (_step != null)
                Chain();
            base.Ready(inx, item);
        }

        public override void Updated(int inx, IDocItem2 item)
        {
            _product.ItemReady(_partInx, item, inx);
            if (_step != null)
                Chain();
            base.Updated(inx, item);
        }

        private void Chain()
        {
            IExecStep step;
            int[] succ;
            IExecution exec;
            IDocAdapter doc;

            // Taking and clearing _step under the lock lets only one caller submit; the
            // submissions themselves run outside the lock.
            lock (this)
            {
                if (_step == null)
                    return;

                step = _step;
                _step = null;
            }

            succ = ExecHelper.Successor(step);
            exec = step.Parent;
            doc = _product.UnitedAdapter;

            foreach (int inx in succ)
            {
                // Each successor index of the step within the parent execution receives the same
                // united adapter.
                exec[inx].Submit(doc);
            }
        }
    }

    /// <summary>
    /// 执行序产品
    /// </summary>
    [Serializable]
    public struct ExecProduct : IProductWithDA
    {
        /// <summary>
        /// Public fields: Product is exposed as Adapter, and Log is carried along unused here.
        /// </summary>
        public IDocAdapter Product;
        public IExecLog Log;

        #region IProductWithDA 成员

        public IDocAdapter Adapter
        {
            get { return Product; }
        }

        #endregion
    }
}
