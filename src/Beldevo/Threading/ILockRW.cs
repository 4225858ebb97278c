/*
 * Declares reader-writer locking, where each acquire takes a timeout and returns success.
 */
#region Using directives


#endregion

namespace Beldevo.Threading
{
    public interface ILockRW
    {
        bool LockRead(int timeout);
        void UnlockRead();

        bool LockWrite(int timeout);
        void UnlockWrite();
    }
}
