/*
 * Wraps IProcessor objects, which carry a Name, a Type and a description, in persistence cloaks.
 * ProcessorAct can wrap an existing processor, wrap it and update it, or read one back from a
 * stream. It can also build a new Processor from a Type, with an optional name, and pass it
 * through WrapSave. Processor_persist forwards to _inner and runs the Name and Descript setters
 * inside Enter and Leave with an Update first; Type is read-only. Processor_load and
 * Processor_save call Enter before forwarding every getter and setter.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Factory named by Processor_persist.ActivatorType.
	/// </summary>
	[DebuggerStepThrough]
	public class ProcessorAct
	{
		static public IProcessor Wrapping(IProcessor ghost)
		{
			IProcessor p = new Cloaks.Processor_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			return p;
		}
		/// <summary>
		/// Differs from Wrapping only by the Update call on the cloak's PersistCloak after
		/// ProxyInit.Init.
		/// </summary>
		static public IProcessor WrapSave(IProcessor ghost)
		{
			IProcessor p = new Cloaks.Processor_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)p);
			((PersistCloak)((IPersistable)p).Persist).Update();
			return p;
		}
		/// <summary>
		/// No processor is being wrapped, so ProxyInit.Init receives null and the cloak is built
		/// from s and f.
		/// </summary>
		static public IProcessor Activate(System.IO.Stream s, IFormatter f)
		{
			IProcessor p = new Cloaks.Processor_persist(s, f);
			ProxyInit.Init(null, (IProxy)p);
			return p;
		}
		/// <summary>
		/// Both Activate overloads that take a Type create a Processor and route it through
		/// WrapSave, so new processors are updated at creation.
		/// </summary>
		static public IProcessor Activate(Type type)
		{
			IProcessor proc = new Processor(type);
			return WrapSave(proc);
		}
		static public IProcessor Activate(string name, Type type)
		{
			IProcessor proc = new Processor(name, type);
			return WrapSave(proc);
		}
	}
}

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class Processor_persist : PersistCloak<IProcessor>, IProcessor
	{
		public Processor_persist(IProcessor next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new Processor_save(next);
		}
		/// <summary>
		/// _inner becomes the Processor_load reading from s, and Saving gets a Processor_save with
		/// a null inner.
		/// </summary>
		public Processor_persist(System.IO.Stream s, IFormatter f)
		{
			Processor_load l = new Processor_load(this, s, f);
			_inner = l;
			InitLoad(l);
			Saving = new Processor_save(null);
		}

		public override System.Type ActivatorType { get { return typeof(ProcessorAct); } }
		#region IProcessor 成员

		/// <summary>
		/// The getter forwards directly; the setter calls Update inside Enter before assigning, and
		/// Leave in finally runs even if either of them throws.
		/// </summary>
		string IProcessor.Name
		{
			get
			{
				return this._inner.Name;
			}
			set
			{
				this.Enter();
				try
				{
					this.Update();
					this._inner.Name = value;
				}
				finally
				{
					this.Leave();
				}
			}
		}

		/// <summary>
		/// Read-only, so there is no Enter or Update.
		/// </summary>
		Type IProcessor.Type
		{
			get
			{
				return this._inner.Type;
			}
		}
		
		/// <summary>
		/// Same setter pattern as Name: Enter, Update, assign, and Leave in finally.
		/// </summary>
		string IProcessor.Descript
		{
			get
			{
				return this._inner.Descript;
			}
			set
			{
				this.Enter();
				try
				{
					this.Update();
					this._inner.Descript = value;
				}
				finally
				{
					this.Leave();
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Every getter and setter calls Enter before forwarding; the stream constructor hands outer, s
	/// and f to LoadingCloak.
	/// </summary>
	[DebuggerStepThrough]
	public class Processor_load : LoadingCloak<IProcessor>, IProcessor
	{
		public Processor_load(IProcessor next)
		{
			_inner = next;
		}
		public Processor_load(PersistCloak<IProcessor> outer, System.IO.Stream s, IFormatter f) : base(outer,s,f)
		{
		}
		#region IProcessor 成员

		string IProcessor.Name
		{
			get
			{
				this.Enter();
				return this._inner.Name;
			}
			set
			{
				this.Enter();
				this._inner.Name = value;
			}
		}

		Type IProcessor.Type
		{
			get
			{
				this.Enter();
				return this._inner.Type;
			}
		}

		string IProcessor.Descript
		{
			get
			{
				this.Enter();
				return this._inner.Descript;
			}
			set
			{
				this.Enter();
				this._inner.Descript = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Mirrors Processor_load on the SavingCloak base.
	/// </summary>
	[DebuggerStepThrough]
	public class Processor_save : SavingCloak<IProcessor>, IProcessor
	{
		public Processor_save(IProcessor next)
		{
			_inner = next;
		}
		#region IProcessor 成员

		string IProcessor.Name
		{
			get
			{
				this.Enter();
				return this._inner.Name;
			}
			set
			{
				this.Enter();
				this._inner.Name = value;
			}
		}

		Type IProcessor.Type
		{
			get
			{
				this.Enter();
				return this._inner.Type;
			}
		}

		string IProcessor.Descript
		{
			get
			{
				this.Enter();
				return this._inner.Descript;
			}
			set
			{
				this.Enter();
				this._inner.Descript = value;
			}
		}
		#endregion
	}

} // end of namespace Beldevo.Workflow.Process.Cloaks
