/*
 * Lets one thread mark a save in progress. Other threads calling Enter wait until FinishBlock
 * clears the mark and pulses them, while the saving thread passes straight through. The generic
 * subclass also holds an inner object that SwitchInner replaces.
 */
using System.Threading;

namespace Beldevo.Ghost.Persist
{
    public abstract class SavingCloak
    {
        public const string Postfix = "Saving";

        private Thread _saving;
        public Thread Saving {
            get { return _saving; }
        }

        internal void StartBlock() {
            _saving = Thread.CurrentThread;
        }

        internal void FinishBlock() {
            lock (this) {
                _saving = null;
                Monitor.PulseAll(this);
            }
        }

        protected void Enter() {
            if (Saving != Thread.CurrentThread) {
                lock (this) {
                    // Loops because PulseAll wakes every waiter, and each one must recheck that no
                    // save is running.
                    while (Saving != null)
                        Monitor.Wait(this);
                }
            }
        }
    }

    /// <summary>
    /// Cloak that support Saving
    /// </summary>
    public abstract class SavingCloak<N> : SavingCloak
    {
        //modified on thread save only
        protected N _inner;
        public N Inner
        {
            get { return _inner; }
        }

        public void SwitchInner(N inner)
        {
            _inner = inner;
        }

    }
}
