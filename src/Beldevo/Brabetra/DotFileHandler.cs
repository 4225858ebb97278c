/*
 * Opens dot files through a chain of handlers and pairs each result with a COM host taken from the
 * shared service container. OpenDot gets the shared host and asks the handler to open the path. On
 * success it returns an IHosted that owns the host; if opening yields null or throws, it releases
 * the host itself and returns null. AssertOpen turns a null result into NotSupportedException.
 */
using System;
using Beldevo.Interop;
using Beldevo.Collections;

namespace Beldevo.Brabetra
{
    public interface IDotFileHandler
    {
        IDotFileOpen Open(string pathName, IComHost host);
    }

    public static class DotHandlerExtension
    {
        public static IHosted<IDotFileOpen> OpenDot(this IDotFileHandler obj, string pathName)
        {
            // The host is acquired before opening, so every exit that does not hand it to a Hosted
            // wrapper has to release it.
            var host = ExtPoint.Services.Find<ISharedComHost>();
            try
            {
                IDotFileOpen open = obj.Open(pathName, host.Host);
                if (open == null)
                {
                    host.Release();
                    return null;
                }
                // From here the wrapper owns the host, and releasing or disposing the wrapper
                // releases the host.
                return new Hosted<IDotFileOpen>() { Resource = host, Instance = open };
            }
            catch
            {
                host.Release();
                return null;
            }
        }
        public static IDotFileOpen AssertOpen(this IDotFileHandler obj, string pathName, IComHost host)
        {
            var open = obj.Open(pathName, host);
            if (open != null)
                return open;
            throw new NotSupportedException();
        }
        public static IHosted<IDotFileOpen> AssertOpen(this IDotFileHandler obj, string pathName)
        {
            // OpenDot swallows exceptions, so a handler that throws also surfaces here as
            // NotSupportedException.
            var open = obj.OpenDot(pathName);
            if (open != null)
                return open;
            throw new NotSupportedException();
        }
    }

    public abstract class DotFileHandler : IDotFileHandler
    {
        public IDotFileHandler Next { get; set; }
        /// <summary>
        /// The base behaviour forwards to Next, so a subclass that cannot handle the path can call
        /// base; past the last handler the result is null.
        /// </summary>
        public virtual IDotFileOpen Open(string pathName, IComHost host)
        {
            return Next == null ? null :
                Next.Open(pathName, host);
        }
    }
}
