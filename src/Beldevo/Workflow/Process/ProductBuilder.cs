/*
 * Document builders that do their own work around the base DocBuilder calls. ProductBuilder
 * creates or reuses a named product document in the bound product list and stores each ready or
 * updated item into it. DocumentBuilder, on completion, saves a reference copy of the adapter's
 * items as a document. ChainStep submits the adapter once to every downstream step when the first
 * item arrives. ChainStep2 also records the adapter as the scope's product.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using System.IO;
using Beldevo.Workflow.Workspace;
using Beldevo.Workflow.Process.Divide;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class ProductBuilder : DocBuilder
    {
        /// <summary>
        /// Not serialized, so after deserialization it is null until Initiate runs again.
        /// </summary>
        [NonSerialized]
        private IDocument _product;

        public ProductBuilder(IDocBuilder next)
            : base(next)
        { }

        public ProductBuilder()
        { }

        public override void Initiate(IDocOrigin origin)
        {
            IBound bd = origin.Scope.Bound();

            DocList dl = bd.Products(origin.DocType);

            _product = dl[origin.DocName];

            // An existing product is dropped and rebuilt when Overwrite is set. Otherwise it is
            // kept and Initiate returns before base.Initiate.
            if (_product != null)
            {
                if (origin.Overwrite)
                    dl.Remove(_product.Name);
                else
                    return;
            }

            DocumentImp doc = new DocumentImp();

            doc.Name = origin.DocName;

            doc.DataPath = origin.DataPath;

            _product = DocProductAct.Activate(doc);

            // Directory.CreateDirectory does nothing when the folder exists. If it throws, the new
            // product is not added, and with Overwrite the old entry has already been removed.
            try
            {
                Directory.CreateDirectory(doc.DataPath);

                dl.Add(_product);
            }
            catch
            {
                throw;
            }

            base.Initiate(origin);
        }

        public override IDocItem2 Product(int inx)
        {
            return (IDocItem2)_product[inx];
        }

        /// <summary>
        /// The item is stored into the product before the base sees it.
        /// </summary>
        public override void Ready(int inx, IDocItem2 item)
        {
            _product[inx] = item;

            base.Ready(inx, item);
        }

        public override void Updated(int inx, IDocItem2 item)
        {
            _product[inx] = item;

            base.Updated(inx, item);
        }
    }

    [Serializable]
    public class DocumentBuilder : DocBuilder
    {
        public DocumentBuilder(IDocBuilder next)
            : base(next)
        { }

        public DocumentBuilder()
        { }

        public override void Complete(IDocOrigin origin)
        {
            DocumentImp doc = ExecHelper.CopyRef(origin.Adapter);

            IBound bd = ExecHelper.Bound(origin.Scope);

            bd.Documents.Overwrite(doc);

            base.Complete(origin);
        }
    }

    [Serializable]
    public class ChainStep : DocBuilder
    {
        [NonSerialized]
        private IExecStep _step;

        [NonSerialized]
        private IDocAdapter _doc;

        public ChainStep(IDocBuilder next)
            : base(next)
        { }

        public ChainStep()
        { }

        public IExecStep Step
        {
            get { return _step; }
        }

        public IDocAdapter DocAdapter
        {
            get { return _doc; }
        }

        public override void Initiate(IDocOrigin origin)
        {
            _doc = origin.Adapter;

            _step = origin.Scope.Step;

            base.Initiate(origin);
        }

        /// <summary>
        /// Takes the adapter and clears the field under the lock, so successors receive it once per
        /// Initiate, from whichever of Ready or Updated comes first. Later calls return at once,
        /// and the same adapter goes to every downstream step.
        /// </summary>
        private void Chain()
        {
            IDocAdapter doc;

            lock (this)
            {
                if (_doc == null) return;

                doc = _doc;

                _doc = null;
            }

            IExecution exn = _step.Parent;

            foreach (int inx in _step.Successor())
            {
                IExecStep step = exn[inx];

                step.Submit(doc);
            }
        }

        public override void Ready(int inx, IDocItem2 item)
        {
            Chain();

            base.Ready(inx, item);
        }

        public override void Updated(int inx, IDocItem2 item)
        {
            Chain();

            base.Updated(inx, item);
        }
    }

    [Serializable]
    public class ChainStep2 : ChainStep
    {
        public ChainStep2(IDocBuilder next)
            : base(next)
        { }

        public ChainStep2()
        { }

        /// <summary>
        /// Runs after base.Initiate so that DocAdapter is already set when it is stored;
        /// ExecHelper.Product reads it back.
        /// </summary>
        public override void Initiate(IDocOrigin origin)
        {
            base.Initiate(origin);

            origin.Scope.SetProduct(DocAdapter);
        }
    }
}
