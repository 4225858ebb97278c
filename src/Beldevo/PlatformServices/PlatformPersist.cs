/*
 * Implements the persistence lock and manager interfaces without storing anything. Objects get
 * this instance as their PersistID and saves are ignored. Loading asks the proxy for a load with
 * no content, and lock and wait calls succeed at once. FindObject and Loaded throw
 * NotSupportedException.
 */
using System;
using System.Threading;
using Beldevo.Threading;
using Beldevo.Ghost;
using System.IO;
using System.Runtime.Serialization;

namespace Beldevo.PlatformServices
{
    public class FakePersist : IPersistLock, IPersistMan{
        public void Assign(object id, Beldevo.PlatformServices.Persist.IPersist obj) {
            obj.PersistID = this;
        }

        public void GenerateID(Beldevo.PlatformServices.Persist.IPersist obj) {
            obj.PersistID = this;
        }

        public Beldevo.PlatformServices.Persist.IPersist FindObject(object id) {
            throw new NotSupportedException();
        }

        public void Save(Beldevo.PlatformServices.Persist.IPersist obj) {
        }

        public object LoadObject(object id, Beldevo.PlatformServices.Persist.IPersistProxy proxy) {
            return proxy.NoContentLoad();
        }

        public void Loaded(Beldevo.PlatformServices.Persist.IPersist obj) {
            throw new NotSupportedException();
        }

        public System.IO.Stream Unload(object id, out IFormatter f) {
            // Both outputs are null, so callers get no stream and no formatter.
            f = null; return null;
        }

        public object Leave() {
            return null;
        }

        public void Enter(object state) {
        }

        public bool Lock(int time) {
            return true;
        }

        public void Unlock() {
        }

        public bool WaitSaved(int time) {
            return true;
        }

        public void SafeTask(WaitCallback call, object param) {
            // Runs the callback synchronously on the calling thread, and any exception it throws
            // reaches the caller.
            call(param);
        }
    }
}
