/*
 * Puts a platform entry wrapper around an IPageDotEvents object. Wrapping builds
 * PageDotEventsGen_platform around the given object, registers it with ProxyInit as that object's
 * proxy, and returns the wrapper for callers to use. Each wrapper method calls straight through
 * when Skip() is true. Otherwise it brackets the inner call with Enter and Leave. Leave sits in a
 * finally, so it runs even when the inner handler throws. Return values pass back unchanged.
 */
using System;
using Beldevo.RIP;
using Beldevo.Collections;
using Beldevo.Contexting;

namespace Beldevo.Workflow.Process.RIP
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class PageDotEventsGenAct
    {
        public static Beldevo.RIP.IPageDotEvents Wrapping(Beldevo.RIP.IPageDotEvents ghost)
        {
            Beldevo.RIP.IPageDotEvents next = new Beldevo.Workflow.Process.RIP.Cloaks.PageDotEventsGen_platform(ghost);
            // The wrapper is cast to IProxy, so the cast throws if it is not one. The original
            // object is tied to its wrapper before the wrapper is handed out.
            Beldevo.Ghost.ProxyInit.Init(ghost, (Beldevo.Ghost.IProxy)next);
            return next;
        }
    }
}

namespace Beldevo.Workflow.Process.RIP.Cloaks
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class PageDotEventsGen_platform : Beldevo.Ghost.EntryCloak<Beldevo.RIP.IPageDotEvents>, Beldevo.RIP.IPageDotEvents
    {
        public PageDotEventsGen_platform(Beldevo.RIP.IPageDotEvents next)
        {
            _inner = next;
            Routine = Platform.Host.Entry;
        }

        public void DotCompleted(System.Object data)
        {
            if (Skip())
            {
                _inner.DotCompleted(data);
                return;
            }

            object[] __params = Enter();

            try
            {
                _inner.DotCompleted(data);
            }
            finally
            {
                Leave(__params);
            }
        }

        /// <summary>
        /// info is passed by ref on both paths, so changes made by the inner handler reach the
        /// caller.
        /// </summary>
        public System.Int32 InitPage(ref Beldevo.RIP.PageBmpInfo2 info, System.String[] colors, System.Object data)
        {
            if (Skip())
            {
                return _inner.InitPage(ref info, colors, data);
            }

            // InitPage is the only method here that hands its arguments to Enter; the others call
            // Enter with none. Enter's result is kept and given back to Leave.
            object[] __params = Enter(info, colors, data);

            try
            {
                return _inner.InitPage(ref info, colors, data);
            }
            finally
            {
                Leave(__params);
            }
        }

        public System.Int32 PaneReady(System.String name, System.Object data)
        {
            if (Skip())
            {
                return _inner.PaneReady(name, data);
            }

            object[] __params = Enter();

            try
            {
                return _inner.PaneReady(name, data);
            }
            finally
            {
                Leave(__params);
            }
        }

        public System.Int32 PaneStart(System.String name, System.Object data)
        {
            if (Skip())
            {
                return _inner.PaneStart(name, data);
            }

            object[] __params = Enter();

            try
            {
                return _inner.PaneStart(name, data);
            }
            finally
            {
                Leave(__params);
            }
        }

        public System.Int32 UninitPage(System.Int32 pageNo, System.Object data)
        {
            if (Skip())
            {
                return _inner.UninitPage(pageNo, data);
            }

            object[] __params = Enter();

            try
            {
                return _inner.UninitPage(pageNo, data);
            }
            finally
            {
                Leave(__params);
            }
        }
    }
}
