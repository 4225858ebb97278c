/*
 * Base for a proxy part that restores its inner object from a stream on first use. Load
 * deserializes the stream with the stored formatter. It then lets the result fix up its links to
 * the outer cloak and its skin, installs it as the inner object and tells the outer cloak. A lock
 * with Monitor.Wait and PulseAll lets one thread run the load while the others wait for it. Enter
 * is the hook subclasses call before forwarding to Next.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Threading;

using Beldevo.PlatformServices.Persist;

namespace Beldevo.Ghost.Persist
{
    public abstract class LoadingCloak<N>
        where N:class
    {
        #region  Virtual Method
        protected
        LoadingCloak(){
        }

        protected
        LoadingCloak(PersistCloak<N> outer, Stream s, IFormatter f){
            _stream = s;
            _form   = f;
            _outer  = outer;
        }

        public PersistCloak<N>
        Outer {
            get {
                return _outer;
            }
        }

        public IProxy
        Skin {
            get {
                return Outer.Skin;
            }
        }

        internal Stream
        Content {
            get {
                return _stream;
            }
        }

        internal IFormatter
        Formatter {
            get {
                return _form;
            }
        }

        public N
        Next {
            get {
                return _inner;
            }
        }

        public void
        Load()
        {
            ILoadFixup fixup;
            lock (this) {
                if (_loaded)
                    return;
                // Waiters recheck _loaded after waking, because the loading thread finishes while
                // they sleep.
                while (_loading)
                    Monitor.Wait(this);
                if (_loaded)
                    return;
                _loading = true;
            }
            try {
                fixup = (ILoadFixup)Formatter.Deserialize(Content);
                fixup.Fixup(Skin, Outer);

                SwitchInner((N)fixup);
                Outer.FixLoaded((N)fixup);
            } catch (Exception ex) {
                Trace.WriteLine(ex);
                throw;
            } finally {
                // The flags are set even when deserializing fails, so waiters wake and later calls
                // return at once without retrying; the stream is closed in either case.
                lock (this) {
                    _loading = false;
                    _loaded  = true;
                    Monitor.PulseAll(this);
                }
                Content.Close();
                Outer.PostLoaded();
            }
            // The fixup's own PostLoaded runs outside the lock and only after a successful load.
            fixup.PostLoaded();
        }

        protected void
        Enter()
        {
            Load();
        }

        public void
        SwitchInner(N inner)
        {
            _inner = inner;
        }
        #endregion

        private PersistCloak<N> _outer;
        private Stream          _stream;
        private IFormatter      _form;
        protected N             _inner;
        private bool            _loaded,
                                _loading;
    }
}
