/*
 * Wraps a processing host (its events, lifecycle, plugin site and feature registry) in the same
 * persist, load and save cloak layers as the input queue, and provides ProcessingExAct to build
 * the wrapped object. ProcessingExAct creates a ProcessingEx_persist around a live object or a
 * stream and links them with ProxyInit.Init; WrapSave also runs Update on the persist cloak at
 * once. In the persist cloak, calls that change plugins or features run Enter, Update, the inner
 * call and Leave. Process, Initiate, Shutdown and Destroy skip Update, while events, properties,
 * FireProduced, Find and Features forward directly. The load and save cloaks call Enter before
 * every forwarded member.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices.Persist;
using Beldevo.Threading;
using Beldevo.Workflow.Process.Cloaks;

namespace Beldevo.Workflow.Process
{
	[DebuggerStepThrough]
	public class ProcessingExAct
	{
		/// <summary>
		/// Wraps without any Update, so when this returns the persist cloak's Update has not been
		/// called; Activate() below takes this path.
		/// </summary>
		public static IProcessing2 Wrapping(IProcessing2 ghost)
		{
			IProcessing2 wrapped = new ProcessingEx_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// Same as Wrapping, then reaches the PersistCloak through IPersistable.Persist and calls
		/// Update, the step Install and Feature take before forwarding; the casts throw if the
		/// wrapper's Persist is not a PersistCloak.
		/// </summary>
		public static IProcessing2 WrapSave(IProcessing2 ghost)
		{
			IProcessing2 wrapped = new ProcessingEx_persist(ghost);
			ProxyInit.Init(ghost, (IProxy)wrapped);
			((PersistCloak)((IPersistable)wrapped).Persist).Update();
			return wrapped;
		}

		/// <summary>
		/// Rebuilds from a stream; there is no live object yet, so ProxyInit.Init gets null as its
		/// first argument.
		/// </summary>
		public static IProcessing2 Activate(Stream s, IFormatter f)
		{
			IProcessing2 wrapped = new ProcessingEx_persist(s, f);
			ProxyInit.Init(null, (IProxy)wrapped);
			return wrapped;
		}

		/// <summary>
		/// A fresh ProcessingEx goes through Wrapping, not WrapSave, so it gets no initial Update;
		/// DividedWorkAct.Activate with a parent takes the WrapSave path instead.
		/// </summary>
		public static IProcessing2 Activate()
		{
			IProcessing2 ghost = new ProcessingEx();
			return Wrapping(ghost);
		}
	}
}

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class ProcessingEx_persist : PersistCloak<IProcessing2>, IPlugSite, IFeatures, IProcessing2, IProcessing, IProcessHost
	{
		/// <summary>
		/// Event accessors forward subscriptions through the private Add/Remove helpers with no
		/// Enter, so handlers attach to whatever _inner is: the live object, or the loader in the
		/// stream path.
		/// </summary>
		public event EventHandler Starting
		{
			add { AddStarting(value); }
			remove { RemoveStarting(value); }
		}

		public event EventHandler Started
		{
			add { AddStarted(value); }
			remove { RemoveStarted(value); }
		}

		public event EventHandler Stopped
		{
			add { AddStopped(value); }
			remove { RemoveStopped(value); }
		}

		public event EventHandler Stopping
		{
			add { AddStopping(value); }
			remove { RemoveStopping(value); }
		}

		public event EventHandler Produced
		{
			add { AddProduced(value); }
			remove { RemoveProduced(value); }
		}

		public event EventHandler Enqueued
		{
			add { AddEnqueued(value); }
			remove { RemoveEnqueued(value); }
		}

		public event EventHandler ItemStarted
		{
			add { AddItemStarted(value); }
			remove { RemoveItemStarted(value); }
		}

		/// <summary>
		/// Live-object path: InitNextCloak links to next, and Saving gets a ProcessingEx_save over
		/// the same object.
		/// </summary>
		public ProcessingEx_persist(IProcessing2 next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new ProcessingEx_save(next);
		}

		/// <summary>
		/// Stream path: the loader, owned by this cloak, becomes _inner, and Saving wraps null.
		/// </summary>
		public ProcessingEx_persist(Stream s, IFormatter f)
		{
			ProcessingEx_load loader = new ProcessingEx_load(this, s, f);
			_inner = loader;
			InitLoad(loader);
			Saving = new ProcessingEx_save(null);
		}

		public override Type ActivatorType
		{
			get { return typeof(ProcessingExAct); }
		}

		/// <summary>
		/// Host properties forward directly; the IsBroken setter changes inner state without Enter
		/// or Update.
		/// </summary>
		ProcessStatus IProcessHost.Status
		{
			get { return _inner.Status; }
		}

		bool IProcessHost.IsActive
		{
			get { return _inner.IsActive; }
		}

		bool IProcessHost.IsBroken
		{
			get { return _inner.IsBroken; }
			set { _inner.IsBroken = value; }
		}

		IActivity IProcessHost.Activity
		{
			get { return _inner.Activity; }
		}

		Broadcast IProcessHost.Signal
		{
			get { return _inner.Signal; }
		}

		IFeatures IProcessHost.Plugins
		{
			get { return _inner.Plugins; }
		}

		/// <summary>
		/// Queue is an explicit IProcessing2 member, so a caller holding the class type must cast
		/// to the interface to reach it.
		/// </summary>
		IProcessQueue IProcessing2.Queue
		{
			get { return _inner.Queue; }
		}

		private void AddStarting(EventHandler e)
		{
			_inner.Starting += e;
		}

		private void RemoveStarting(EventHandler e)
		{
			_inner.Starting -= e;
		}

		private void AddStarted(EventHandler e)
		{
			_inner.Started += e;
		}

		private void RemoveStarted(EventHandler e)
		{
			_inner.Started -= e;
		}

		private void AddStopped(EventHandler e)
		{
			_inner.Stopped += e;
		}

		private void RemoveStopped(EventHandler e)
		{
			_inner.Stopped -= e;
		}

		private void AddStopping(EventHandler e)
		{
			_inner.Stopping += e;
		}

		private void RemoveStopping(EventHandler e)
		{
			_inner.Stopping -= e;
		}

		private void AddProduced(EventHandler e)
		{
			_inner.Produced += e;
		}

		private void RemoveProduced(EventHandler e)
		{
			_inner.Produced -= e;
		}

		private void AddEnqueued(EventHandler e)
		{
			_inner.Enqueued += e;
		}

		private void RemoveEnqueued(EventHandler e)
		{
			_inner.Enqueued -= e;
		}

		private void AddItemStarted(EventHandler e)
		{
			_inner.ItemStarted += e;
		}

		private void RemoveItemStarted(EventHandler e)
		{
			_inner.ItemStarted -= e;
		}

		/// <summary>
		/// Brackets the inner Process with Enter and Leave but does not call Update, unlike
		/// Install, Uninstall and the registration and feature setters.
		/// </summary>
		public void Process(object input)
		{
			Enter();
			try
			{
				_inner.Process(input);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// Forwarded with no Enter or Leave, unlike Process.
		/// </summary>
		public void FireProduced(ProducedEventArgs e)
		{
			_inner.FireProduced(e);
		}

		/// <summary>
		/// Update runs after Enter and before the inner call, so it has already run if Install then
		/// throws, and the finally makes sure Leave runs. Uninstall, RegisterActSink,
		/// RegisterRemovable, Feature and RemoveFeature follow the same order.
		/// </summary>
		public void Install(IPluginInit plugin)
		{
			Enter();
			try
			{
				Update();
				_inner.Install(plugin);
			}
			finally
			{
				Leave();
			}
		}

		public void Uninstall(IPluginInit plugin)
		{
			Enter();
			try
			{
				Update();
				_inner.Uninstall(plugin);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// Initiate, Shutdown and Destroy only bracket the inner call with Enter and Leave.
		/// </summary>
		public void Initiate()
		{
			Enter();
			try
			{
				_inner.Initiate();
			}
			finally
			{
				Leave();
			}
		}

		public void Shutdown()
		{
			Enter();
			try
			{
				_inner.Shutdown();
			}
			finally
			{
				Leave();
			}
		}

		public void Destroy()
		{
			Enter();
			try
			{
				_inner.Destroy();
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// _inner is cast to IPlugSite here and to IFeatures in the feature members, so the inner
		/// object must implement those interfaces. A failed cast throws InvalidCastException inside
		/// the try after Update has already run, and Leave still runs.
		/// </summary>
		public void RegisterActSink(IPlugin plugin)
		{
			Enter();
			try
			{
				Update();
				((IPlugSite)_inner).RegisterActSink(plugin);
			}
			finally
			{
				Leave();
			}
		}

		public void RegisterRemovable(IPluginInit plugin)
		{
			Enter();
			try
			{
				Update();
				((IPlugSite)_inner).RegisterRemovable(plugin);
			}
			finally
			{
				Leave();
			}
		}

		public void Feature(Type type, object obj)
		{
			Enter();
			try
			{
				Update();
				((IFeatures)_inner).Feature(type, obj);
			}
			finally
			{
				Leave();
			}
		}

		/// <summary>
		/// Lookups forward without Enter, Leave or Update, unlike the feature setters around them.
		/// </summary>
		public object Find(Type feature)
		{
			return ((IFeatures)_inner).Find(feature);
		}

		public ICollection Features()
		{
			return ((IFeatures)_inner).Features();
		}

		public void RemoveFeature(Type type)
		{
			Enter();
			try
			{
				Update();
				((IFeatures)_inner).RemoveFeature(type);
			}
			finally
			{
				Leave();
			}
		}
	}

	/// <summary>
	/// Loading layer: every member, event accessors and property getters included, calls Enter
	/// before forwarding and has no Leave.
	/// </summary>
	[DebuggerStepThrough]
	public class ProcessingEx_load : LoadingCloak<IProcessing2>, IPlugSite, IFeatures, IProcessing2, IProcessing, IProcessHost
	{
		public event EventHandler Starting
		{
			add { AddStarting(value); }
			remove { RemoveStarting(value); }
		}

		public event EventHandler Started
		{
			add { AddStarted(value); }
			remove { RemoveStarted(value); }
		}

		public event EventHandler Stopped
		{
			add { AddStopped(value); }
			remove { RemoveStopped(value); }
		}

		public event EventHandler Stopping
		{
			add { AddStopping(value); }
			remove { RemoveStopping(value); }
		}

		public event EventHandler Produced
		{
			add { AddProduced(value); }
			remove { RemoveProduced(value); }
		}

		public event EventHandler Enqueued
		{
			add { AddEnqueued(value); }
			remove { RemoveEnqueued(value); }
		}

		public event EventHandler ItemStarted
		{
			add { AddItemStarted(value); }
			remove { RemoveItemStarted(value); }
		}

		public ProcessingEx_load(IProcessing2 next)
		{
			_inner = next;
		}

		/// <summary>
		/// Delegates to the LoadingCloak base with the owning persist cloak, stream and formatter;
		/// _inner is not set here.
		/// </summary>
		public ProcessingEx_load(PersistCloak<IProcessing2> outer, Stream s, IFormatter f) : base(outer, s, f)
		{
		}

		ProcessStatus IProcessHost.Status
		{
			get
			{
				Enter();
				return _inner.Status;
			}
		}

		bool IProcessHost.IsActive
		{
			get
			{
				Enter();
				return _inner.IsActive;
			}
		}

		bool IProcessHost.IsBroken
		{
			get
			{
				Enter();
				return _inner.IsBroken;
			}
			set
			{
				Enter();
				_inner.IsBroken = value;
			}
		}

		IActivity IProcessHost.Activity
		{
			get
			{
				Enter();
				return _inner.Activity;
			}
		}

		Broadcast IProcessHost.Signal
		{
			get
			{
				Enter();
				return _inner.Signal;
			}
		}

		IFeatures IProcessHost.Plugins
		{
			get
			{
				Enter();
				return _inner.Plugins;
			}
		}

		IProcessQueue IProcessing2.Queue
		{
			get
			{
				Enter();
				return _inner.Queue;
			}
		}

		/// <summary>
		/// Subscription helpers call Enter before changing the inner event, whereas the persist
		/// cloak's helpers forward with no Enter.
		/// </summary>
		private void AddStarting(EventHandler e)
		{
			Enter();
			_inner.Starting += e;
		}

		private void RemoveStarting(EventHandler e)
		{
			Enter();
			_inner.Starting -= e;
		}

		private void AddStarted(EventHandler e)
		{
			Enter();
			_inner.Started += e;
		}

		private void RemoveStarted(EventHandler e)
		{
			Enter();
			_inner.Started -= e;
		}

		private void AddStopped(EventHandler e)
		{
			Enter();
			_inner.Stopped += e;
		}

		private void RemoveStopped(EventHandler e)
		{
			Enter();
			_inner.Stopped -= e;
		}

		private void AddStopping(EventHandler e)
		{
			Enter();
			_inner.Stopping += e;
		}

		private void RemoveStopping(EventHandler e)
		{
			Enter();
			_inner.Stopping -= e;
		}

		private void AddProduced(EventHandler e)
		{
			Enter();
			_inner.Produced += e;
		}

		private void RemoveProduced(EventHandler e)
		{
			Enter();
			_inner.Produced -= e;
		}

		private void AddEnqueued(EventHandler e)
		{
			Enter();
			_inner.Enqueued += e;
		}

		private void RemoveEnqueued(EventHandler e)
		{
			Enter();
			_inner.Enqueued -= e;
		}

		private void AddItemStarted(EventHandler e)
		{
			Enter();
			_inner.ItemStarted += e;
		}

		private void RemoveItemStarted(EventHandler e)
		{
			Enter();
			_inner.ItemStarted -= e;
		}

		/// <summary>
		/// Unlike the persist cloak, Process here has no try/finally, and FireProduced calls Enter
		/// as well.
		/// </summary>
		public void Process(object input)
		{
			Enter();
			_inner.Process(input);
		}

		public void FireProduced(ProducedEventArgs e)
		{
			Enter();
			_inner.FireProduced(e);
		}

		public void Install(IPluginInit plugin)
		{
			Enter();
			_inner.Install(plugin);
		}

		public void Uninstall(IPluginInit plugin)
		{
			Enter();
			_inner.Uninstall(plugin);
		}

		public void Initiate()
		{
			Enter();
			_inner.Initiate();
		}

		public void Shutdown()
		{
			Enter();
			_inner.Shutdown();
		}

		public void Destroy()
		{
			Enter();
			_inner.Destroy();
		}

		public void RegisterActSink(IPlugin plugin)
		{
			Enter();
			((IPlugSite)_inner).RegisterActSink(plugin);
		}

		public void RegisterRemovable(IPluginInit plugin)
		{
			Enter();
			((IPlugSite)_inner).RegisterRemovable(plugin);
		}

		public void Feature(Type type, object obj)
		{
			Enter();
			((IFeatures)_inner).Feature(type, obj);
		}

		public object Find(Type feature)
		{
			Enter();
			return ((IFeatures)_inner).Find(feature);
		}

		public ICollection Features()
		{
			Enter();
			return ((IFeatures)_inner).Features();
		}

		public void RemoveFeature(Type type)
		{
			Enter();
			((IFeatures)_inner).RemoveFeature(type);
		}
	}

	/// <summary>
	/// Saving layer with the same Enter-then-forward shape as the loader, member for member. It has
	/// only the live-object constructor, which the persist cloak calls with null in the stream
	/// path.
	/// </summary>
	[DebuggerStepThrough]
	public class ProcessingEx_save : SavingCloak<IProcessing2>, IPlugSite, IFeatures, IProcessing2, IProcessing, IProcessHost
	{
		public event EventHandler Starting
		{
			add { AddStarting(value); }
			remove { RemoveStarting(value); }
		}

		public event EventHandler Started
		{
			add { AddStarted(value); }
			remove { RemoveStarted(value); }
		}

		public event EventHandler Stopped
		{
			add { AddStopped(value); }
			remove { RemoveStopped(value); }
		}

		public event EventHandler Stopping
		{
			add { AddStopping(value); }
			remove { RemoveStopping(value); }
		}

		public event EventHandler Produced
		{
			add { AddProduced(value); }
			remove { RemoveProduced(value); }
		}

		public event EventHandler Enqueued
		{
			add { AddEnqueued(value); }
			remove { RemoveEnqueued(value); }
		}

		public event EventHandler ItemStarted
		{
			add { AddItemStarted(value); }
			remove { RemoveItemStarted(value); }
		}

		public ProcessingEx_save(IProcessing2 next)
		{
			_inner = next;
		}

		ProcessStatus IProcessHost.Status
		{
			get
			{
				Enter();
				return _inner.Status;
			}
		}

		bool IProcessHost.IsActive
		{
			get
			{
				Enter();
				return _inner.IsActive;
			}
		}

		bool IProcessHost.IsBroken
		{
			get
			{
				Enter();
				return _inner.IsBroken;
			}
			set
			{
				Enter();
				_inner.IsBroken = value;
			}
		}

		IActivity IProcessHost.Activity
		{
			get
			{
				Enter();
				return _inner.Activity;
			}
		}

		Broadcast IProcessHost.Signal
		{
			get
			{
				Enter();
				return _inner.Signal;
			}
		}

		IFeatures IProcessHost.Plugins
		{
			get
			{
				Enter();
				return _inner.Plugins;
			}
		}

		IProcessQueue IProcessing2.Queue
		{
			get
			{
				Enter();
				return _inner.Queue;
			}
		}

		private void AddStarting(EventHandler e)
		{
			Enter();
			_inner.Starting += e;
		}

		private void RemoveStarting(EventHandler e)
		{
			Enter();
			_inner.Starting -= e;
		}

		private void AddStarted(EventHandler e)
		{
			Enter();
			_inner.Started += e;
		}

		private void RemoveStarted(EventHandler e)
		{
			Enter();
			_inner.Started -= e;
		}

		private void AddStopped(EventHandler e)
		{
			Enter();
			_inner.Stopped += e;
		}

		private void RemoveStopped(EventHandler e)
		{
			Enter();
			_inner.Stopped -= e;
		}

		private void AddStopping(EventHandler e)
		{
			Enter();
			_inner.Stopping += e;
		}

		private void RemoveStopping(EventHandler e)
		{
			Enter();
			_inner.Stopping -= e;
		}

		private void AddProduced(EventHandler e)
		{
			Enter();
			_inner.Produced += e;
		}

		private void RemoveProduced(EventHandler e)
		{
			Enter();
			_inner.Produced -= e;
		}

		private void AddEnqueued(EventHandler e)
		{
			Enter();
			_inner.Enqueued += e;
		}

		private void RemoveEnqueued(EventHandler e)
		{
			Enter();
			_inner.Enqueued -= e;
		}

		private void AddItemStarted(EventHandler e)
		{
			Enter();
			_inner.ItemStarted += e;
		}

		private void RemoveItemStarted(EventHandler e)
		{
			Enter();
			_inner.ItemStarted -= e;
		}

		public void Process(object input)
		{
			Enter();
			_inner.Process(input);
		}

		public void FireProduced(ProducedEventArgs e)
		{
			Enter();
			_inner.FireProduced(e);
		}

		public void Install(IPluginInit plugin)
		{
			Enter();
			_inner.Install(plugin);
		}

		public void Uninstall(IPluginInit plugin)
		{
			Enter();
			_inner.Uninstall(plugin);
		}

		public void Initiate()
		{
			Enter();
			_inner.Initiate();
		}

		public void Shutdown()
		{
			Enter();
			_inner.Shutdown();
		}

		public void Destroy()
		{
			Enter();
			_inner.Destroy();
		}

		public void RegisterActSink(IPlugin plugin)
		{
			Enter();
			((IPlugSite)_inner).RegisterActSink(plugin);
		}

		public void RegisterRemovable(IPluginInit plugin)
		{
			Enter();
			((IPlugSite)_inner).RegisterRemovable(plugin);
		}

		public void Feature(Type type, object obj)
		{
			Enter();
			((IFeatures)_inner).Feature(type, obj);
		}

		/// <summary>
		/// Find and Features call Enter here, though the persist cloak forwards them directly.
		/// </summary>
		public object Find(Type feature)
		{
			Enter();
			return ((IFeatures)_inner).Find(feature);
		}

		public ICollection Features()
		{
			Enter();
			return ((IFeatures)_inner).Features();
		}

		public void RemoveFeature(Type type)
		{
			Enter();
			((IFeatures)_inner).RemoveFeature(type);
		}
	}
}
