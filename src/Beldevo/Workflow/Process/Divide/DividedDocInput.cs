/*
 * Provides the shared lifecycle for inputs that split one work item's document into divided work
 * items. StartDivide starts the input, stores the host, and then attaches handlers for document
 * availability, input status and divided item status before aborting or running InitialDivide and
 * trying to complete. The handlers route each event through Proxy.EventProxy to overridable
 * methods; a null DocItemAvailArgs means the input document is complete. Subclasses supply the
 * division itself, monitoring, per-item handling and the completion check. After a watched work
 * item is reloaded, Loaded rewires everything for the input and only the status handler for a
 * divided item.
 */
using System;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.PlatformServices.Persist;
using Beldevo.PlatformServices;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// 分离工作项的模块
    /// </summary>
    [Serializable]
    [PersistAttribute]
    [MethodProxy]
    public abstract class DividedDocInput : Platformed<IDividedInput>, IDividedInput, ILoadNotify<IWorkItem>
    {
        /// <summary>
        /// The work item being divided; its Origin is the document that Document casts to.
        /// </summary>
        private IWorkItem _input;
        /// <summary>
        /// Null until StartDivide succeeds in starting the input.
        /// </summary>
        private IProcessHost _host;

        /// <summary>
        /// Called by TryComplete; implementations complete Input and return true once the division
        /// has finished.
        /// </summary>
        protected abstract bool CheckComplete();
        protected abstract void AbortDivided();
        public abstract IList<IDividedWorkItem> Divided { get; }
        protected abstract void InitialDivide(IProcessing host);

        /// <summary>
        /// 开始监视分离工作项
        /// </summary>
        /// <param name="del"></param>
        protected abstract void StartMonitorDivided(ItemStatusChanged del);
        protected abstract void DocItemReady(int inx);

        public DividedDocInput(IWorkItem input)
        {
            _input = input;
        }

        public IDocAdapter Document
        {
            get
            {
                // Input.Origin must be an IDocAdapter, otherwise this cast throws.
                return (IDocAdapter)Input.Origin;
            }
        }

        public IProcessing Host
        {
            get
            {
                // The host passed to StartDivide must also implement IProcessing, because
                // InitialDivide receives it through this cast.
                return (IProcessing)_host;
            }
        }

        protected virtual bool TryComplete()
        {
            // An input that is already completed short-circuits here, so CheckComplete is not
            // asked to complete it again.
            if (WorkItem.IsCompleted(Input))
                return true;

            return CheckComplete();
        }
        protected virtual void Abort()
        {
            // Divided items are aborted first, so TryComplete can then record the final status.
            AbortDivided();
            TryComplete();
        }

        /// <summary>
        /// Null entries are skipped.
        /// </summary>
        protected static void AbortList(IList<IDividedWorkItem> l)
        {
            foreach (IWorkItem work in l)
            {
                if (work != null)
                    work.Abort();
            }
        }
        protected static void StartMonitor(IDividedWorkItem item, ItemStatusChanged del)
        {
            if (item == null)
                return;
            item.StatusChanged += del;
        }
        /// <summary>
        /// Unlike the single-item overload, this one skips items that have already completed.
        /// </summary>
        protected void StartMonitor(IList<IDividedWorkItem> l, ItemStatusChanged del)
        {
            foreach (IDividedWorkItem item in l)
            {
                if (item == null)
                    continue;
                if (WorkItem.IsCompleted(item))
                    continue;
                item.StatusChanged += del;
            }
        }

        protected void MonitorDivided(IDividedWorkItem item)
        {
            // Watching registers this object for load notification, so Loaded reattaches the
            // status handler after the item is reloaded.
            WatchLoad<IWorkItem>.Watch(item, This);
            StartMonitor(item, DocItem_StatusChanged);
        }

        public IWorkItem Input
        {
            get { return _input; }
        }

        IProcessHost IDividedInput.Host
        {
            get { return _host; }
        }

        [Updating]
        public void StartDivide(IProcessHost host)
        {
            // If the input cannot be started, nothing is wired and Host stays null.
            if (!Input.Start())
                return;

            _host = host;
            StartDivide();
            WatchLoad<IWorkItem>.Watch(Input, This);
        }

        private void StartDivide()
        {
            // Handlers are attached before InitialDivide runs, so items that become ready or
            // divided items that change state during the initial division still reach the
            // handlers.
            StartMonitorDivided(DocItem_StatusChanged);
            Document.Available += Document_Available;
            Input.StatusChanged += Input_StatusChanged;

            if (WorkItem.IsAbort(Input))
                Abort();
            else
                InitialDivide(Host);
            // For example, a document that is already complete and yields no divided item lets the
            // subclass complete Input right here.
            TryComplete();
        }

        private void DocItem_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
        {
            // EventProxy hands the source and args back to the lambda, which casts the source back
            // to a divided item.
            Proxy.EventProxy<ItemStatusChangedArgs>((source, e) =>
                {
                    DividedItem_Status((IDividedWorkItem)source, e);
                }, item, args);
        }

        private void Input_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
        {
            Proxy.EventProxy<ItemStatusChangedArgs>((source, e) =>
                {
                    Input_Status((IWorkItem)source, args);
                }, item, args);
        }

        private void Document_Available(object sender, DocItemAvailArgs args)
        {
            Proxy.EventProxy<DocItemAvailArgs>((source, e) =>
                {
                    DocItem_Available(e);
                }, sender, args);
        }

        protected virtual void Input_Status(IWorkItem item, ItemStatusChangedArgs args)
        {
            // The two checks are independent, so a status that is both aborted and completed does
            // both.
            if (WorkItem.IsAbort(args.Changed))
            {
                Abort();
            }
            if (WorkItem.IsCompleted(args.Changed))
            {
                WatchLoad<IWorkItem>.Ignore(item, This);
            }

        }

        protected virtual void InputDocReady()
        {
            TryComplete();
        }
        protected virtual void DividedRun()
        {
        }

        protected virtual void DividedEnd()
        {
            TryComplete();
        }

        protected virtual void DocItem_Available(DocItemAvailArgs e)
        {
            // A null argument is the document-complete signal; otherwise it carries the index of
            // the new item.
            if (e == null)
            {
                InputDocReady();
                return;
            }
            DocItemReady(e.Index);
        }

        protected virtual void DividedItem_Status(IDividedWorkItem item, ItemStatusChangedArgs args)
        {
            // Completion stops the load watch and calls DividedEnd; running calls DividedRun,
            // which does nothing by default.
            if (WorkItem.IsCompleted(args.Changed))
            {
                WatchLoad<IWorkItem>.Ignore(item, This);
                DividedEnd();
            }
            if(WorkItem.IsRunning(args.Changed))
            {
                DividedRun();
            }
        }


        [WatchUpdate]
        public void Loaded(IWorkItem source)
        {
            // Reference comparison: only the input itself restarts the full wiring, and any other
            // source is a divided item that just gets its status handler back.
            if (source == Input)
            {
                StartDivide();
            }
            else
            {
                source.StatusChanged += DocItem_StatusChanged;
            }
        }
    }
}
