/*
 * Class attributes that hook interceptors into an object's ServicePool when an instance of the
 * marked class is activated. PlatformAttribute binds the object to a newly created Platform.
 * EntranceAttribute binds it to the Platform.Host current at activation. ContextDataAttribute
 * installs a fresh ContextData. PlatformEntrance then wraps each intercepted call and switches
 * into its platform only when the caller is not already there.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Activation;
using Beldevo.Diagnostics;
using Beldevo.Collections;
namespace Beldevo.Contexting
{
	/// <summary>
	/// 程序域特性
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited = true)]
	public class PlatformAttribute : Attribute,IContextActivator
	{
		#region IContextActivator 成员

		public void InstallService(ServicePool pool)
		{ 
		}

		public void Activate(IConstructionCallMessage call, ServicePool pool)
		{
			// Each activation creates its own Platform, so separately activated instances do not
			// share one.
			pool.HookEnter(new PlatformEntrance(new Platform()));
		}
		#endregion
	}

	/// <summary>
	/// 程序域域内上下文特性
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class EntranceAttribute : Attribute, IContextActivator
	{
		#region IContextActivator 成员

		public void Activate(IConstructionCallMessage call, ServicePool pool)
		{
            // Platform.Host is read once at activation, so the object stays bound to that platform
            // even when it is later called from another.
            pool.HookEnter(new PlatformEntrance(Platform.Host));
		}

		void IContextActivator.InstallService(ServicePool pool)
		{
		}

		#endregion
	}

    class PlatformEntrance : IInterceptor
    {
        Beldevo.PlatformServices.EnterPlatform _enter;
        /// <summary>
        /// 进入场景的服务
        /// </summary>
        public PlatformEntrance(Platform host)
        {
            // Only the entry routine is kept; its Host is compared against the current platform on
            // each call.
            _enter = host.Entry;
        }

        #region IInterceptor 成员

        public InterceptLevel Level
        {
            get { return InterceptLevel.Primitive; }
        }

        public IMessage Process(IMessage msg, IProcChain chain)
        {
            // A caller already on the target platform passes straight through, with no enter or
            // leave.
            if (_enter.Host == Platform.Host)
            {
                return chain.CallNext(msg);
            }
            else
            {
                // Enter returns the state to restore, and the finally block gives it back to Leave
                // even if the call throws.
                object[] tag = _enter.Enter();
                try
                {
                    return chain.CallNext(msg);
                }
                finally
                {
                    _enter.Leave(tag);
                }
            }

        }

        #endregion
    }

    /// <summary>
    /// ContextData特性
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ContextDataAttribute : Attribute, IContextActivator
    {
        public void Activate(IConstructionCallMessage call, ServicePool pool)
        {
             ContextData owner = new ContextData();
            owner.Install(pool);
        }

        public void InstallService(ServicePool pool)
        {
        }
    }
}
