using System;
using System.Threading;

namespace Beldevo.Brabetra.Threading
{
    /// <summary>
    ///     Holds a reader lock of a <see cref="ReaderWriterLock"/> until disposed.
    /// </summary>
    public sealed class ReaderLock : IDisposable
    {
        private ReaderWriterLock _lock;

        public ReaderLock(ReaderWriterLock rwLock)
        {
            _lock = rwLock;
            _lock.AcquireReaderLock(Timeout.Infinite);
        }

        public void Dispose()
        {
            _lock.ReleaseReaderLock();
        }
    }

    /// <summary>
    ///     Holds the writer lock of a <see cref="ReaderWriterLock"/> until disposed.
    /// </summary>
    public sealed class WriterLock : IDisposable
    {
        private ReaderWriterLock _lock;

        public WriterLock(ReaderWriterLock rwLock)
        {
            _lock = rwLock;
            _lock.AcquireWriterLock(Timeout.Infinite);
        }

        public void Dispose()
        {
            _lock.ReleaseWriterLock();
        }
    }
}
