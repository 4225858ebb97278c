/*
 * A local worker-thread resource that is always available and loads without doing anything.
 * Activated creates the ResHoldImp that Resource returns, so Resource is null until activation.
 * Host reports the machine name and rejects assignment. Unusable mirrors the Suspend flag, which
 * is read and written under lock(this).
 */
using System;

using Beldevo.Contexting;

namespace Beldevo.Workflow.Resource
{
	[Serializable]
	[Persist]
	public class ThreadRes : PersistHost, IResInst, IResourceImp
	{
		private String _name = "Thread";
		private String _desc = string.Empty;
		private bool _suspend;
		private ResHoldImp _res;

		protected override void Activated()
		{
			base.Activated();
			_res = new ResHoldImp(this);
		}

		#region IResInst Members

		public bool Available
		{
			get { return true; }
		}

		public bool Suspend
		{
			get { lock (this) return _suspend; }
			[Updating]
			set { lock (this) _suspend = value; }
		}

		public bool Unusable
		{
			get { return Suspend; }
		}

		public IResource Resource
		{
			get { return _res; }
		}

		public String Name
		{
			get { return _name; }
			[Updating]
			set { _name = value; }
		}

		public String Host
		{
			get { return Environment.MachineName; }
			// Host is fixed to the local machine, so any assignment throws.
			set { throw new NotSupportedException("Thread resources are always local !"); }
		}

		public string ResType
		{
			get { return "Working Thread"; }
		}

		public String Description
		{
			get { return _desc; }
			[Updating]
			set { _desc = value; }
		}

		public bool Load()
		{
			return true;
		}

		public void Unload()
		{
		}
		#endregion
	}
}
