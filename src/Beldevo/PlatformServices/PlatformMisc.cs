/*
 * Defines event arguments that carry one item and let handlers register on FireAgain for another
 * round. Internal code calls Refire to count a round and get those handlers back, or ForceLast to
 * also mark that round as the final one.
 */
using System;

namespace Beldevo.PlatformServices {


    [Serializable]
    public class PlatformItemEventArgs : EventArgs {
        private object _item;
        public object Item {
            get { return _item; }
        }

        private int _fires;
        public int Fires {
            get { return _fires; }
        }

        private bool _last;
        public bool ForcedLast {
            get { return _last; }
        }

        internal EventHandler FireList;
        internal EventHandler ForceLast() {
            _last = true;
            return Refire();
        }

        internal EventHandler Refire() {
            // Fires starts at zero and is raised before the handlers are returned, so handlers
            // invoked through the result already see the new count.
            ++_fires;
            return FireList;
        }

        public event EventHandler FireAgain {
            add { FireList += value; }
            remove { FireList -= value; }
        }

        public PlatformItemEventArgs(Object item) {
            _item = item;
        }

    }

    [Serializable]
    public class PlatformSeizedArgs : PlatformItemEventArgs {
        public PlatformSeizedArgs(Object item) : base(item) { }
    }

    [Serializable]
    public class PlatformLoadedArgs : PlatformItemEventArgs {
        public PlatformLoadedArgs(Object item) : base(item) { }
    }
}
