/*
 * Provides two polling strategies. ResHoldImp queues each poll as an ordered task, so competition
 * rounds run one after another off the caller's thread, and a round is skipped if the resource is
 * already taken. ResHoldSync runs the round on the calling thread and lets only one thread poll at
 * a time. Other threads wait for it, while a reentrant poll from the polling thread sets a flag
 * that makes the loop run another round.
 */
using Beldevo.Threading;
using System.Threading;
using System.Linq;
namespace Beldevo.Workflow.Resource
{

    public class ResHoldImp : ResHold
    {
        [System.NonSerialized]
        private OrderedTask _task = new OrderedTask();

        public ResHoldImp(IResourceImp resource) : base(resource) { }

        protected override void Polling()
        {
            _task.QueueItem(PlatformHelper.WrapCall(new WaitCallback(Compete)));
        }

        private void Compete(object unused)
        {
            IAcquire[] list; lock (SyncRoot)
            {
                if (Occupied)
                    return;
                list = Acquires.ToArray();
            }
            base.Compete(list);
        }

    }

    public class ResHoldSync : ResHold
    {
        private Thread _polling = null;
        private bool _again;
        public ResHoldSync(IResourceImp resource)
            : base(resource) { }

        protected override void Polling()
        {
            var me = Thread.CurrentThread;
            IAcquire[] list; lock (SyncRoot)
            {
                // A thread that finds another thread polling waits for the pulse sent when that
                // round ends.
                while (_polling != null)
                {
                    if (_polling == me)
                    {
                        _again = true;
                        return;
                    }
                    Monitor.Wait(SyncRoot);
                }
                if (Occupied)
                {
                    // The pulse is passed on, so another waiting thread can also see that the
                    // resource is occupied and return.
                    Monitor.Pulse(SyncRoot);
                    return;
                }
                _polling = me;
            }
            try
            {
                do
                {
                    // The flag is cleared before each round. A Release or Register from inside
                    // Compete on this thread sets it again, for example when the winner releases
                    // at once, which forces one more round.
                    _again = false;
                    lock (SyncRoot) list = Acquires.ToArray();
                    Compete(list);
                }
                while (_again);
            }
            finally
            {
                // Resetting in finally lets waiting threads proceed even if Compete throws.
                lock (SyncRoot)
                {
                    _polling = null;
                    Monitor.Pulse(SyncRoot);
                }
            }
        }
    }
}
