/*
 * Pairs an object with the shared COM host it lives on and releases both together. Release takes
 * the host out under a lock, so only the first call does any work. It runs the subclass hook, then
 * clears Instance and releases the host even if the hook throws; Dispose makes the same call.
 * Hosted2 supplies the hook as a delegate that runs on the instance.
 */
using System;
using Beldevo.Interop;

namespace Beldevo.Brabetra
{
    public interface IHosted<T> : IDisposable
    {
        IComHost Host { get; }
        T Instance { get; }
        void Release();
    }

    public class Hosted<T> : IHosted<T>
    {
        #region 非接口方法
        protected virtual void DoRelease()
        {

        }
        #endregion
        public ISharedComHost Resource { get; set; }
        public IComHost Host
        {
            // After Release, Resource is null, so reading Host throws NullReferenceException.
            get { return Resource.Host; }
        }
        public T Instance { get; set; }

        #region IDisposable Members

        public void Release()
        {
            ISharedComHost shared;
            // Only the caller that finds Resource non-null goes on; later or concurrent calls
            // return at the null check.
            lock (this)
            {
                shared = Resource;
                if (shared == null)
                    return;
                Resource = null;
            }
            try
            {
                DoRelease();
            }
            finally
            {
                Instance = default(T);
                shared.Release();
            }
        }

        public void Dispose()
        {
            Release();
        }

        #endregion
    }

    public class Hosted2<T> : Hosted<T>
    {
        public Hosted2(Action<T> dispose)
            : this()
        {
            DisposeCall = dispose;
        }
        public Hosted2() { }
        public Action<T> DisposeCall { get; set; }

        #region 非接口方法
        protected override void DoRelease()
        {
            // This runs before the base class clears Instance, so the callback still sees the live
            // object.
            if (DisposeCall != null)
                DisposeCall(Instance);
            base.DoRelease();
        }
        #endregion
    }
}
