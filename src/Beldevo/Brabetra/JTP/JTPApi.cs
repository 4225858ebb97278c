/*
 * Turns the IJTP and IJTPManaged calls into work on a Beldevo.Platform host. Each interface call
 * runs between _host.Enter and _host.Leave and then reaches a protected member that a subclass
 * supplies or overrides. The default Connect starts RequestLoop on the platform work queue; the
 * loop polls for an operation every five seconds, runs the one it gets through RunOP, calls
 * MonitorLoad and ends. The nested monitors are one-shot resource competitors whose acquisition
 * starts the next request or an idle callback, and _run maps process IDs to executions so CancelOp
 * and AbortAll can abort them.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP
{
	public abstract class PlatformedJTP : IJTP, IJTPManaged
	{
		#region interfaces

		void IJTP.CancelOp(uint dwProcID, uint dwOperID)
		{
			// The token from Enter goes back to Leave in a finally, so the host is left even when
			// the call throws.
			object token = _host.Enter();
			try { CancelOp(dwProcID, dwOperID); }
			finally { _host.Leave(token); }
		}

		void IJTP.Connect(object pIUnk, uint dwJTPID)
		{
			//if machine not current
			//  attach policies
			bool bAttachPolicies = string.Compare(this.MachineName, System.Environment.MachineName, true) == 0;

			// MachineName is set by AddSlave. If AddSlave has not run, it is null and never
			// compares equal, so the policy is processed.
			if (!bAttachPolicies)
			{
				Beldevo.Common.PolicyExt.PolicyExt policy = new Beldevo.Common.PolicyExt.PolicyExtClass();
				policy.Process();
			}

			object token = _host.Enter();
			try
			{
				// _ask and _jtpID are set before the virtual Connect because the default Connect
				// calls RequestOP, whose loop reads both. This overwrites the JTP ID given to
				// Initialize.
				_ask = (IJTPEvent)pIUnk;
				_jtpID = dwJTPID;
				Connect(pIUnk, dwJTPID);
			}
			finally { _host.Leave(token); }
		}

		/// <param name="dwJTPID2">temper used to connect all JTP(ADDSLAVES)</param>
		/// <remarks>
		/// CMFJTP只获取该方法后调用AddSlave
		/// </remarks>
		public virtual void Connect2(object pIUnk, uint dwJTPID, uint dwJTPID2)
		{
			// The base class has no two-ID connect, so calling this without an override throws
			// NotSupportedException.
			throw new NotSupportedException(); //CMFJTP will override it
		}

		void IJTP.DisConnect()
		{
			object token = _host.Enter();
			try
			{
				lock (this)
				{
					// _ask is cleared under the same lock Checkout uses, so RequestLoop sees null
					// on its next pass and ends. This happens before the subclass DisConnect runs.
					_ask = null;
				}
				DisConnect();
			}
			finally
			{
				_host.Leave(token);
				// The collection is forced after Leave, even when DisConnect throws.
				System.GC.Collect();
			}
		}

		#endregion //interfaces

		#region clients

		void IJTPManaged.Initialize(uint DID, uint JTPID, uint MainJTPID)
		{
			object token = _host.Enter();
			try
			{
				// The IDs are stored before Init so that the subclass's Init can read them through
				// DongleID, JtpID and MainJtpID.
				_dongleID = DID;
				_jtpID = JTPID;
				_mainJtpID = MainJTPID;
				Init();
			}
			finally { _host.Leave(token); }
		}

		void IJTPManaged.AddSlave(string machine)
		{
			// MachineName is set outside Enter/Leave and before the subclass AddSlave runs;
			// Connect later compares it to decide on policy processing.
			MachineName = machine;
			object token = _host.Enter();
			try { AddSlave(machine); }
			finally { _host.Leave(token); }
		}

		#endregion //clients

		/// <summary>
		/// When it wins the competition, it unregisters, frees the resource at once and, the first
		/// time only, starts a new RequestLoop through RequestOP.
		/// </summary>
		public class IdleMonitor : Beldevo.Workflow.Resource.IAcquire
		{
			private PlatformedJTP _jtp;

			private bool _used;

			public IdleMonitor(PlatformedJTP jtp)
			{
				_jtp = jtp;
			}

			public void Acquired(Beldevo.Workflow.Resource.IResHold res, int priority, object state)
			{
				res.Hold.Unregister(this);
				res.Release();
				// Checking and setting _used under the lock ensures RequestOP runs at most once
				// per monitor, even if Acquired is entered again.
				lock (this)
				{
					if (_used)
					{
						return;
					}
					_used = true;
				}
				_jtp.RequestOP();
			}

			public void Compete(Beldevo.Workflow.Resource.ICompeting c)
			{
				c.Compete(this, -367, null);
			}

			public void Superseded(int priority, object state)
			{
			}
		}

		#region IdleMonitor2

		/// <summary>
		/// Once acquired, calls IdleCall when the queue of RefProc is short enough: at once if it
		/// holds fewer than MaxWaits items, otherwise after an item completes and the queue has
		/// dropped below MinWaits. RefProc, MaxWaits, MinWaits and IdleCall must be set before
		/// Acquired runs.
		/// </summary>
		public class IdleMonitor2 : Beldevo.Workflow.Resource.IAcquire
		{
			public Beldevo.Workflow.Process.IProcessHost RefProc
			{
				get;
				set;
			}

			public int MaxWaits
			{
				get;
				set;
			}

			public int MinWaits
			{
				get;
				set;
			}

			public Action<IdleMonitor2> IdleCall
			{
				get;
				set;
			}

			private Beldevo.Workflow.Process.IProcessQueue Queue
			{
				get;
				set;
			}

			/// <summary>
			/// Returns false while the queue holds valve or more items. Otherwise it takes IdleCall
			/// and sets it to null under the lock, so only one caller runs it, calls it outside the
			/// lock, and returns true even if the call was already taken. With valve 3, two queued
			/// items fire the call and three do not.
			/// </summary>
			private bool CallIdle(int valve)
			{
				if (Queue.Items.Count >= valve)
				{
					return false;
				}
				Action<IdleMonitor2> call;
				lock (this)
				{
					if (IdleCall == null)
					{
						return true;
					}
					call = IdleCall;
					IdleCall = null;
				}
				call(this);
				return true;
			}

			private void OnItemEnqueued(object src, EventArgs args)
			{
				Beldevo.Workflow.Process.ItemEnqueuedArgs vals = (Beldevo.Workflow.Process.ItemEnqueuedArgs)args;
				// Watches each newly enqueued item so that its completion can trigger the MinWaits
				// check.
				vals.Item.StatusChanged += this.OnItemStatus;
			}

			private void OnItemStatus(Beldevo.Workflow.Process.IWorkItem item, Beldevo.Workflow.Process.ItemStatusChangedArgs args)
			{
				// Only a change into a completed state counts; once the queue is below MinWaits,
				// the enqueue handler is disconnected.
				if (Beldevo.Workflow.Process.WorkItem.IsCompleted(args.Changed)
					&& CallIdle(MinWaits))
				{
					RefProc.Disconnect<Beldevo.Workflow.Process.ItemEnqueuedArgs>(OnItemEnqueued);
				}
			}

			public void Acquired(Beldevo.Workflow.Resource.IResHold res, int priority, object state)
			{
				//retire monitor
				res.Hold.Unregister(this);
				res.Release();

				// Queue is looked up only here, so CallIdle must not run before Acquired.
				Queue = RefProc.Find<Beldevo.Workflow.Process.IProcessQueue>();
				if (CallIdle(MaxWaits))
				{
					return;
				}

				//register monitor
				RefProc.Connect<Beldevo.Workflow.Process.ItemEnqueuedArgs>(this.OnItemEnqueued);
				foreach (Beldevo.Workflow.Process.IWorkItem item in Queue.Snapshot())
				{
					item.StatusChanged += this.OnItemStatus;
				}
				if (CallIdle(MinWaits))
				{
					RefProc.Disconnect<Beldevo.Workflow.Process.ItemEnqueuedArgs>(OnItemEnqueued);
				}
			}

			public void Compete(Beldevo.Workflow.Resource.ICompeting c)
			{
				c.Compete(this, -425, null);
			}

			public void Superseded(int priority, object state)
			{
			}
		}

		#endregion

		#region fields,properties

		#region props:交互逻辑

		/// <summary>
		/// Created in the constructor; every interface call enters it.
		/// </summary>
		private Beldevo.Platform _host;

		public Beldevo.Platform Host
		{
			get { return _host; }
		}

		private uint _dongleID;

		protected uint DongleID
		{
			get { return _dongleID; }
		}

		private IJTPEvent _ask;

		/// <summary>
		/// Reads _ask under the lock that DisConnect uses to clear it; a null result tells
		/// RequestLoop to stop.
		/// </summary>
		protected IJTPEvent Checkout()
		{
			lock (this)
			{
				return _ask;
			}
		}

		//2008116 Add MachineName
		public String MachineName
		{
			get;
			set;
		}

		private uint _jtpID;

		protected uint JtpID()
		{
			return _jtpID;
		}

		private uint _mainJtpID;

		protected uint MainJtpID()
		{
			return _mainJtpID;
		}

		private uint _kernelID;

		protected uint KernelID()
		{
			return _kernelID;
		}

		#endregion

		#region props:ProcessID working directory

		/// <summary>
		/// Maps process IDs to executions; every access locks the dictionary itself.
		/// </summary>
		private System.Collections.Generic.Dictionary<uint, Beldevo.Workflow.Process.IExecution> _run;

		//对history map过程进行管理
		protected Beldevo.Workflow.Process.IExecution Map(uint dwProcID)
		{
			// An unknown ID throws KeyNotFoundException, which CancelOp catches.
			lock (_run)
			{
				return _run[dwProcID];
			}
		}
		//新建Process的map执行--（创建后就要执行的一步）
		protected void Map(uint dwProcID, Beldevo.Workflow.Process.IExecution exec)
		{
			lock (_run)
			{
				// Dictionary.Add throws on a process ID that is already mapped, so RemoveMap has
				// to run before that ID is mapped again.
				_run.Add(dwProcID, exec);
			}
		}
		protected void RemoveMap(uint dwProcID)
		{
			lock (_run)
			{
				// Removing an unknown ID does nothing.
				_run.Remove(dwProcID);
			}
		}

		#endregion

		#endregion //fields,properties

		#region logic scheme

		public PlatformedJTP()
		{
			_run = new System.Collections.Generic.Dictionary<uint, Beldevo.Workflow.Process.IExecution>(6);

			_host = new Beldevo.Platform();
			// The platform gets a FakePersist persistence manager right after creation, before any
			// interface call enters it.
			_host.InitPersistMan(new Beldevo.PlatformServices.FakePersist());

		}

		/// <summary>
		/// Asks the callback with its own JTP ID first and, if nothing came back and a main ID is
		/// set, with the main ID; with _jtpID 5 and _mainJtpID 2 it asks for 5, then 2. With no
		/// operation it sleeps five seconds and asks again. With one, it runs it, calls MonitorLoad
		/// and ends, so more work needs another RequestOP call.
		/// </summary>
		private void RequestLoop(object state)
		{
			object jdf = null;
			uint op_ID = 0;
			for (; ; )
			{
				IJTPEvent ask = this.Checkout();
				if (ask == null)
				{
					return;  //kill thread
				}
				ask.RequestOp(_jtpID, out jdf, out op_ID);
				if (op_ID == 0 && _mainJtpID != 0) //main SlaveJTP ,slave JTP
				{
					ask.RequestOp(_mainJtpID, out jdf, out op_ID);
				}
				// The callback is not kept across the sleep or the run; the next pass reads it
				// again through Checkout, so a disconnect is noticed.
				ask = null;
				if (op_ID == 0)
				{
					System.Threading.Thread.Sleep(5000);
				}
				else
				{
					// On success the first out value is the IOper, and jdf is then reused for its
					// document. A null document is reported as JDFFileOpenFailed, and polling
					// continues instead of ending the loop.
					IOper oper = (IOper)jdf;
					oper.GetJDFDocPtr(out jdf);
					if (jdf == null)
					{
						oper.OpOver((uint)Beldevo.Workflow.Process.ErrorCode.JDFFileOpenFailed);
						continue;
					}
					this.RunOP(oper);

					//move to (ResourceIdle/request) another product
					MonitorLoad();
					return;
				}
			}
		}

		protected void RequestOP()
		{
			// Runs RequestLoop on the platform work queue, so the caller returns at once.
			Beldevo.Platform.QueueWorkItem(RequestLoop);
		}

		//override it/notify productors
		protected abstract void AddSlave(string host);

		protected abstract void MonitorLoad();

		//override it with queued operations
		protected abstract void RunOP(IOper iOper);

		protected void AbortAll()
		{
			Beldevo.Workflow.Process.IExecution[] mixArray;
			lock (_run)
			{
				// The executions are copied under the lock and aborted after it, so _run stays
				// unlocked while Abort runs.
				mixArray = new Beldevo.Workflow.Process.IExecution[_run.Count];
				_run.Values.CopyTo(mixArray, 0);
			}
			foreach (Beldevo.Workflow.Process.IExecution exec in mixArray)
			{
				Beldevo.Workflow.Process.ExecutionHelper.Abort(exec);
			}
		}

		protected virtual void CancelOp(uint dwProcID, uint dwOperID)
		{
			try
			{
				Beldevo.Workflow.Process.IExecution exec = this.Map(dwProcID);
				lock (exec) //only one thread may enter the aborting code at any time.
				{
					Beldevo.Workflow.Process.ExecutionHelper.Abort(exec);
				}
			}
			catch (System.Collections.Generic.KeyNotFoundException)
			{
			}
		}

		protected abstract void Init();

		//when output dimension changed
		protected abstract void StopJTP();

		/// <summary>
		/// The default starts polling at once; an override that skips the base call starts no
		/// RequestLoop here.
		/// </summary>
		protected virtual void Connect(object pIUnk, uint dwJTPID)
		{
			RequestOP();
		}

		protected virtual void DisConnect()
		{
			// Running executions are aborted before StopJTP runs.
			AbortAll();
			StopJTP();
		}

		#endregion //logic scheme
	}
}
