/*
 * Declares a disposable holder that exposes an IComHost and a separate Release call.
 */
using System;
using Beldevo.Interop;

namespace Beldevo.Brabetra
{
    public interface ISharedComHost :IDisposable
    {
        IComHost Host
        {
            get;
        }

        void Release();
    }
}
