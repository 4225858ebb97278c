/*
 * Extends IPersistMan with state handoff through Leave and Enter, a timed lock, a timed wait for
 * saves, and SafeTask callbacks.
 */
using System.Threading;

namespace Beldevo.PlatformServices
{
    public interface IPersistLock : IPersistMan
    {
        object Leave();
        void Enter(object state);

        bool Lock(int time);
        void Unlock();

        bool WaitSaved(int time);
        void SafeTask(WaitCallback call, object param);
    }
}
