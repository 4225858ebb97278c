/*
 * Base for persisted resource instances. Host, name and description are stored fields whose
 * setters are marked Updating, while the live IResource is rebuilt by CreateImp on activation and
 * is not serialized. After loading, PostLoaded calls InitialLoad, which by default calls Load.
 * BaseResInst2 adds a persisted suspend flag and reports itself unusable when suspended or not
 * available.
 */
using System;
using Beldevo.Contexting;
using Beldevo.Contexting.Persist;
namespace Beldevo.Workflow.Resource
{
	[Serializable]
	public abstract class BaseResInst : PersistHost, IResInst, ILoadFixup
	{
		#region persisted
		private string focus_Host;
		private string focus_Name;
		private string focus_Description;
		#endregion
		#region impl var
		[NonSerialized]
		private IResource _resource;
		#endregion

		protected abstract IResource CreateImp();
		public abstract string ResType { get; }
		public abstract bool Load();
		public abstract void Unload();

        [PersistIrrelevant]
        void ILoadFixup.Fixup()
        {
        }
        void ILoadFixup.PostLoaded()
        {
            InitialLoad();
        }

        protected override void Activated()
        {
            _resource = CreateImp();
        }
		protected virtual void InitialLoad()
		{
            // The result of Load is ignored here; overrides can change initial loading without
            // touching PostLoaded.
            Load();
		}
        #region IResInst
	    public string Host { get { return focus_Host; } [Updating]set { focus_Host = value; } }
		public string Name { get { return focus_Name; } [Updating]set { focus_Name = value; } }
		public string Description { get { return focus_Description; } [Updating]set { focus_Description = value; } }

        public IResource Resource { get { return _resource; } }
        #endregion
	}
	[Serializable]
	public abstract class BaseResInst2 : BaseResInst, IResourceImp
	{
		public abstract bool Available { get; }
		#region PersistSelf
		private bool _suspend;
		public bool Suspend { get { lock (this) return _suspend; } [Updating]set { lock (this) _suspend = value; } }
		#endregion

		/// <summary>
		/// ResHold.Hold reads this value to refuse granting the resource to bids below Seizing
		/// priority.
		/// </summary>
		public bool Unusable { get { return Suspend || !Available; } }
	}
}
