/*
 * Wraps an IRipProxyCallBack in RipProxyCallBackGen_platform, ties the original to the wrapper
 * through ProxyInit, and returns the wrapper. BeforeProcess and AfterProcess call the inner object
 * directly when Skip() is true. Otherwise they run between Enter and Leave, with Leave in a
 * finally so it also runs when the inner call throws.
 */
using System;
using Beldevo.RIP;
using Beldevo.Collections;
using Beldevo.Contexting;

namespace Beldevo.Workflow.Process.RIP
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class RipProxyCallBackGenAct
    {
        public static Beldevo.RIP.IRipProxyCallBack Wrapping(Beldevo.RIP.IRipProxyCallBack ghost)
        {
            Beldevo.RIP.IRipProxyCallBack next = new Beldevo.Workflow.Process.RIP.Cloaks.RipProxyCallBackGen_platform(ghost);
            Beldevo.Ghost.ProxyInit.Init(ghost, (Beldevo.Ghost.IProxy)next);
            return next;
        }
    }
}

namespace Beldevo.Workflow.Process.RIP.Cloaks
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    public class RipProxyCallBackGen_platform : Beldevo.Ghost.EntryCloak<Beldevo.RIP.IRipProxyCallBack>, Beldevo.RIP.IRipProxyCallBack
    {
        public RipProxyCallBackGen_platform(Beldevo.RIP.IRipProxyCallBack next)
        {
            _inner = next;
            Routine = Platform.Host.Entry;
        }

        public void AfterProcess(System.Int32 result)
        {
            if (Skip())
            {
                _inner.AfterProcess(result);
                return;
            }

            // Neither method hands its arguments to Enter; the result code goes only to the inner
            // AfterProcess.
            object[] __params = Enter();

            try
            {
                _inner.AfterProcess(result);
            }
            finally
            {
                Leave(__params);
            }
        }

        public void BeforeProcess()
        {
            if (Skip())
            {
                _inner.BeforeProcess();
                return;
            }

            object[] __params = Enter();

            try
            {
                _inner.BeforeProcess();
            }
            finally
            {
                Leave(__params);
            }
        }
    }
}
