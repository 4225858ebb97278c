/*
 * Wraps an IRipCallback in RipCallbackGen_platform, registers the wrapper as the callback's proxy,
 * and returns it. Each callback method, and Find from IRipFindCB, calls the inner object directly
 * when Skip() is true. Otherwise the call runs between Enter and Leave, with Leave in a finally so
 * it runs even when the inner call throws.
 */
using System;
using Beldevo.RIP;
using Beldevo.Collections;
using Beldevo.Contexting;

namespace Beldevo.Workflow.Process.RIP
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class RipCallbackGenAct
    {
        public static Beldevo.RIP.IRipCallback Wrapping(Beldevo.RIP.IRipCallback ghost)
        {
            Beldevo.RIP.IRipCallback next = new Beldevo.Workflow.Process.RIP.Cloaks.RipCallbackGen_platform(ghost);
            Beldevo.Ghost.ProxyInit.Init(ghost, (Beldevo.Ghost.IProxy)next);
            return next;
        }
    }
}

namespace Beldevo.Workflow.Process.RIP.Cloaks
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class RipCallbackGen_platform : Beldevo.Ghost.EntryCloak<Beldevo.RIP.IRipCallback>, Beldevo.RIP.IRipCallback, Beldevo.RIP.IRipFindCB
    {
        public RipCallbackGen_platform(Beldevo.RIP.IRipCallback next)
        {
            _inner = next;
            Routine = Platform.Host.Entry;
        }

        public int AutoRotate(System.Single width, System.Single height)
        {
            if (Skip())
            {
                return _inner.AutoRotate(width, height);
            }

            object[] __params = Enter();

            try
            {
                return _inner.AutoRotate(width, height);
            }
            finally
            {
                Leave(__params);
            }
        }

        public void DefineSpot(System.String spot, System.Single c, System.Single m, System.Single y, System.Single k)
        {
            if (Skip())
            {
                _inner.DefineSpot(spot, c, m, y, k);
                return;
            }

            object[] __params = Enter();

            try
            {
                _inner.DefineSpot(spot, c, m, y, k);
            }
            finally
            {
                Leave(__params);
            }
        }

        public void ReportMsg(System.UInt32 code, System.String param)
        {
            if (Skip())
            {
                _inner.ReportMsg(code, param);
                return;
            }

            object[] __params = Enter();

            try
            {
                _inner.ReportMsg(code, param);
            }
            finally
            {
                Leave(__params);
            }
        }

        public System.Object Find(ref System.Guid iid)
        {
            if (Skip())
            {
                return (_inner as Beldevo.RIP.IRipFindCB).Find(ref iid);
            }

            // Find is the only method here that passes its argument to Enter. iid is boxed into
            // the array, so Enter's copy does not follow later changes made through ref.
            object[] __params = Enter(iid);

            try
            {
                return (_inner as Beldevo.RIP.IRipFindCB).Find(ref iid);
            }
            finally
            {
                Leave(__params);
            }
        }
    }
}
