/*
 * Defers loading a persisted host until its first intercepted call. As a Service-level
 * interceptor, any call whose bound method lacks PersistIrrelevant triggers Load, which reads the
 * host once from the stored stream and formatter; the call then proceeds.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Remoting.Messaging;
using System.Diagnostics;
using System.Threading;

using Beldevo.Contexting;

namespace Beldevo.Contexting.Persist
{
	// work 是活动对象迁移的手段之一. 这里给出的例子是把流持久化对象中的实例迁入
	// 当前工作环境中. 选用搭载的方式，而不能在构造的时候做设置，这是考虑到有些工作
	// 需要对象具备同步环境后才可进行.
	// 比较:FiringService
	internal class LoadingService : IInterceptor
	{
		private bool  _pass;
		private PersistService	_persist;

		private Stream	    	_stream;
		private IFormatter 		_form;

		InterceptLevel IInterceptor.Level {
			get { return InterceptLevel.Service; }
		}

		IMessage IInterceptor.Process(IMessage msg, IProcChain chain) {
			if (!PersistIrrelevant.IsDefined(chain.BindMethod(msg)))
				Load();
			return chain.CallNext(msg);
		}

		public void Load() {

			// Concurrent first calls block here until the load finishes, and _pass then lets them
			// return at once.
			Monitor.Enter(this);
			if (_pass) {
				Monitor.Exit(this);
				return;
			}
            ILoadFixup lf;
			IPersistHost host = _persist.Host;

			// This is set before loading, so a load that throws is not attempted again.
			_pass = true;
			try {
                host.Load(_stream, _form);
                lf = host as ILoadFixup;
                if (lf != null)
                    lf.Fixup();
            }
            catch (Exception e) {
                Trace.WriteLine(e);
                throw;
            }
			finally {
				// 磨灭当前服务
				_persist.Pool.UnhookMessage(this);
				Monitor.Exit(this);
				_stream.Close();
				_persist.PostLoaded();
			}
            // Execution reaches this line only when Load and Fixup succeeded; the host's
            // PostLoaded runs after the monitor is released and the stream is closed.
            if (lf != null)
                lf.PostLoaded();
		}

		public LoadingService(PersistService persist, Stream stream, IFormatter form) {
			_persist = persist;
			_form    = form;
			_stream  = stream;
		}
	}
}
