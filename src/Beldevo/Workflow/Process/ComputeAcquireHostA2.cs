/*
 * Turns a won resource competition into a running work item. When a resource calls Compete, the
 * next waiting item from the host queue bids with its own priority and is passed as the bid's
 * state. The resource then calls the public Acquired with that state. Acquired gates on
 * Activity.StartActive and wraps the hold in ComputingHold2. It then starts the item, fires its
 * start signals, and hands the hold and item to the IComputing service on a thread-pool thread.
 * The hold is released here only when the gate or the start fails.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Resource;
using System.Threading;
using Beldevo.Collections;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class ComputeAcquireHost2 : IAcquire
    {
        private class ComputeData
        {
            public readonly IWorkItem Item;

            public readonly IResHold Slave;

            public ComputeData(IWorkItem item, IResHold res)
            {
                Item = item;
                Slave = res;
            }
        }

        protected bool Start(IWorkItem item, IResource res)
        {
            if (!item.Start())
            {
                return false;
            }
            Host.Signal.Fire<ItemStartedArgs>(Host, new ItemStartedArgs(item));
            Host.Signal.Fire<AssignResourceArgs>(Host, new AssignResourceArgs(item, res));
            // An ItemStarted or AssignResource handler may have aborted the item, so it is
            // completed as Aborted and the caller releases the hold.
            if (WorkItem.IsAbort(item))
            {
                item.Complete(ItemStatus.Aborted);
                return false;
            }
            return true;
        }

        public IProcessHost2 Host { get; set; }

        private void CallCompute(object state)
        {
            IComputing computing = Host.Services.Find<IComputing>();
            ComputeData data = (ComputeData)state;
            computing.Start(data.Slave, data.Item);
        }

        protected void Acquired(IResHold res, int priority, IWorkItem item)
        {
            if (!Start(item, res.Hold))
            {
                res.Release();
            }
            else
            {
                ThreadPool.QueueUserWorkItem(CallCompute, new ComputeData(item, res));
            }
        }

        public void Compete(ICompeting c)
        {
            // A resource that is already held gets no bid.
            if (c.Hold)
            {
                return;
            }
            IWorkItem item = Host.Queue().NextWork();
            if (item != null && Host.IsActive)
            {
                c.Compete(this, item.Priority, item);
            }
        }

        public void Superseded(int priority, object state)
        {
        }

        public void Acquired(IResHold res, int priority, object state)
        {
            if (Host.Activity.StartActive())
            {
                IWorkItem item = (IWorkItem)state;
                res = new ComputingHold2(res, Host);
                Acquired(res, priority, item);
            }
            else
            {
                res.Release();
            }
        }
    }
}
