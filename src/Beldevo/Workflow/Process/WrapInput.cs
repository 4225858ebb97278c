/*
 * Keeps a priority-ordered list of wrappers and offers each input or type to them in order under a
 * lock, stopping at the first that accepts or wraps it. The list registers itself as the
 * IWrapInput feature, which is how Find retrieves it from a host's plugins.
 */
using Beldevo.Contexting;
using System.Collections;
using System;
namespace Beldevo.Workflow.Process
{
	[Serializable]
	public class WrapInput : WrapList, IWrapInput, IPluginInit
	{
	    #region impl

        public static WrapInput Find(IProcessHost site)
        {
            // The cast throws if the registered IWrapInput feature is of some other type.
            return (WrapInput)site.Plugins.Find(typeof(IWrapInput));
        }

        #endregion

        private IList _inner = new BoundList(6);
        public bool Acceptable(Type inputType)
        {
            lock (SyncRoot)
            {
                foreach (InputWrapper it in ReadList)
                    if (it.Wrapper.Acceptable(inputType))
                        return true;
            }
            return false;
        }
	    public bool Wrap(object input, IEnqueue call)
        {
            lock (SyncRoot)
            {
                foreach (InputWrapper it in ReadList)
                    if (it.Wrapper.Wrap(input, call))
                        return true;
            }
            return false;
        }

	    public object SyncRoot { get { return ReadList.SyncRoot; } }
		public override IList Inner { get { return _inner; } }
		
		/// <summary>
		/// The new wrapper is inserted before the first entry with a higher priority, so equal
		/// priorities keep insertion order: with priorities 1 and 3, adding 2 gives 1, 2, 3. The
		/// duplicate check covers only the entries before the insertion point.
		/// </summary>
		public void Add(IWrapInput wrapper, int priority)
		{
			var list = ReadList;
			InputWrapper item; item.Priority = priority; item.Wrapper = wrapper;
			lock (SyncRoot)
			{
				for (int idx = 0; idx < list.Count; idx++)
				{
					var it = (InputWrapper)list[idx];
					if (priority < it.Priority)
					{
						_inner.Insert(idx, item);
						return;
					}
					if (it.Wrapper == wrapper)
						return;
				}
				_inner.Add(item);
			}
		}
		public void Remove(IWrapInput wrapper)
		{
			var list = ReadList;
			lock (SyncRoot)
			{
				for (int idx = 0; idx < list.Count; idx++)
				{
					var it = (InputWrapper)list[idx];
					if (it.Wrapper == wrapper)
						_inner.RemoveAt(idx);
				}
			}
		}

		void IPluginInit.Install(IPlugSite site)
		{
			site.Plugins.Feature(typeof(IWrapInput), this);
        }
		public void Uninstall(IPlugSite site)
		{}
	}
}
