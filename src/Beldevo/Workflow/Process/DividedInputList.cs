/*
 * Persisted record of one work item and the items divided from it. StartDivide hands each divided
 * item to the host. Status handlers abort all parts when the origin aborts, and complete the
 * origin with the OR of all parts' statuses once every part is complete. Loaded reattaches the
 * handlers when watched items are loaded again.
 */
using System;
using System.Collections.Generic;

using Beldevo.Ghost;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Workflow.Process
{

	[Serializable, PersistAttribute]
	public class DividedInputList : Platformed<IDividedInput>, IDividedInput, ILoadNotify<IWorkItem>
	{
		IList<IDividedWorkItem> _divided;
		IWorkItem _origin;
		IProcessing _host;

		public DividedInputList(IWorkItem item, IList<IDividedWorkItem> divided)
		{
			_origin = item;
			_divided = divided;
		}

		#region IDividedInput Members

		public IList<IDividedWorkItem> Divided
		{
			get { return _divided; }
		}

		public IWorkItem Input
		{
			get { return _origin; }
		}

		public IProcessHost Host
		{
			get { return _host; }
		}

		public void StartDivide(IProcessHost host)
		{
			_host = (IProcessing)host;

			// Proceeds only if the origin is already running or starts now; otherwise no part is
			// processed.
			if (_origin.IsRunning() || _origin.Start())
			{
				_origin.StatusChanged += Input_Status;
				WatchLoad<IWorkItem>.Watch(_origin, This);
				foreach (IWorkItem item in _divided)
				{
					_host.Process(item);

					item.StatusChanged += Divided_Status;
					WatchLoad<IWorkItem>.Watch(item, This);
				}

				// Checked after subscribing, so an abort that happened before Input_Status was
				// attached still reaches the parts.
				if (_origin.IsAbort())
					ChainAbort();
			}
		}

		void ChainAbort()
		{
			foreach (IWorkItem item in _divided)
			{
				item.Abort();
			}
		}

		void Input_Status(IWorkItem item, ItemStatusChangedArgs args)
		{
			if (item.IsCompleted())
			{
				WatchLoad<IWorkItem>.Ignore(item, This);
			}
			if (WorkItem.IsAbort(args.Changed))
			{
				ChainAbort();
			}
		}
		void Divided_Status(IWorkItem item, ItemStatusChangedArgs args)
		{
			if (WorkItem.IsCompleted(args.Changed))
			{
				WatchLoad<IWorkItem>.Ignore(item, This);
				ItemStatus result = 0;
				foreach (IWorkItem i in _divided)
				{
					// Returns while any part is still open, so the last part to complete finishes
					// the origin; e.g. parts ending as Complete and Complete|Aborted give
					// Complete|Aborted.
					if (!WorkItem.IsCompleted(i))
						return;
					result |= i.Status;
				}
				Input.Complete(result);
			}
		}
		#endregion

		#region ILoadNotify<IWorkItem> Members

		public void Loaded(IWorkItem source)
		{
			if (source == Input)
			{
				source.StatusChanged += Input_Status;
			}
			else
			{
				source.StatusChanged += Divided_Status;
			}
		}

		#endregion
	}
}
