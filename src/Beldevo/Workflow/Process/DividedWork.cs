/*
 * Persisted work item that is one part of a divided parent, identified by that parent and an index
 * object, and carrying an origin and a job input. Its caption and priority are derived from the
 * parent. The static helpers forward to DivideHelper and DividedWorkAct.
 */
using System;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process
{

	#region divided work

	[Serializable, PersistAttribute]
    public class DividedWork : WorkItemBase, IDividedWorkItem
    {
		#region helpers
		public static IWorkItem FindAncestor(IWorkItem item)
		{
			return DivideHelper.FindAncestor(item);
		}

		public static IDividedWorkItem[] Snapshot(IDividedInput di)
		{
			return DivideHelper.Snapshot(di);
		}

		public static IDividedWorkItem Activate(IWorkItem parent, object index, object origin)
		{
			return DividedWorkAct.Activate(parent, index, origin);
		}
		#endregion

        IWorkItem _parent; //parent of divided work
        object _index; //index of divided work
        string _label;
        object _origin;
        object _input; //parameter for job function
        int _prior;


		[BornSave]
		public DividedWork(IWorkItem parent, object index, object origin)
		{
			_parent = parent;
			_index = index;

			_origin = origin;
		}

        public string Caption
        {
            get
            {
				lock (this)
				{ if (_label != null) return _label; }
				// Without an explicit label, the caption is the parent's caption followed by "."
				// and the index when one is set; e.g. parent "Job" with index 3 gives "Job.3".
				if (_index == null)
					return Parent.Caption;

				return _parent.Caption + "." + _index;
            }
			[Updating]
            set
            {
				lock (this) _label = value;
            }
        }

        public object Origin
        {
            get { return _origin; }
        }

        public object Input
        {
            get { return _input; }
			[Updating]
            set { _input = value; }
        }

        public int Priority
        {
            get
            {
				// _prior stores an offset from the parent's priority. With a parent at 10, setting
				// 15 stores 5; if the parent later moves to 20, this reads 25.
				lock (this) return _prior + _parent.Priority;
			}
			[Updating]
            set
            {
				lock (this) _prior = value - _parent.Priority;
			}
        }

        public IWorkItem Parent
        {
            get { return _parent; }
        }

        #region IDividedWorkItem Members

        public object DivideIndex
        {
            get { return _index; }
        }

        #endregion
    }
	#endregion
}
