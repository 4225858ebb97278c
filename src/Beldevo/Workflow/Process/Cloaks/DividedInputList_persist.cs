/*
 * Outer, serializable persistence wrapper for an IDividedInput, through which every member
 * forwards straight to _inner with no Enter() or Update() call. It is built in one of two ways.
 * Around a live object, that object gets a DividedInputList_save as the Saving wrapper. From a
 * stream, a DividedInputList_load reading that stream becomes the inner object.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Ghost.Persist;
using Debug = System.Diagnostics.Debug;
using System.Collections.Generic;
using Beldevo.PlatformServices.Persist;
using System.Diagnostics;

namespace Beldevo.Workflow.Process.Cloaks
{
	[Serializable]
	[DebuggerStepThrough]
	public class DividedInputList_persist : Beldevo.Ghost.Persist.PersistCloak<IDividedInput>, 
											IDividedInput,
											ILoadNotify<IWorkItem>
	{
		#region Cloak infrastructures

		/// <summary>
		/// Names DividedInputListAct, whose static Activate(Stream, IFormatter) builds this wrapper
		/// through its stream constructor.
		/// </summary>
		public override Type ActivatorType
		{
			get { return typeof(DividedInputListAct); }
		}

		public DividedInputList_persist(IDividedInput next)
		{
			_inner = next;
			InitNextCloak(next);
			Saving = new DividedInputList_save(next);
		}
		

		/// <summary>
		/// The load wrapper is created first with this object as its outer, then stored as _inner
		/// and handed to InitLoad().
		/// </summary>
		public DividedInputList_persist(System.IO.Stream s, System.Runtime.Serialization.IFormatter f)
		{
			IDividedInput next = new DividedInputList_load(this, s, f);
			_inner = next;
			InitLoad(next);
			// Unlike the live-object constructor, the save wrapper here is given null rather than
			// the inner object.
			Saving = new DividedInputList_save(null);
		}

		#endregion // Cloak infrastructures

		#region Surface cloaking methods


		IList<IDividedWorkItem> IDividedInput.Divided
		{
			get
			{
				return _inner.Divided;
			}
		}

		IWorkItem IDividedInput.Input
		{
			get
			{
				return _inner.Input;
			}
		}

		IProcessHost IDividedInput.Host
		{
			get
			{
				return _inner.Host;
			}
		}
		
		public void StartDivide(IProcessHost host)
		{
			_inner.StartDivide(host);
		}

		public void Loaded(IWorkItem source)
		{
			(_inner as ILoadNotify<IWorkItem>).Loaded(source);
		}
		#endregion // Surface cloaking methods

	}
}
