/*
 * Stands in for an ICompeting so a competition can be forwarded on behalf of an outer IAcquire.
 * Compete stores the real request, priority and state, then competes on the wrapped object with
 * the outer acquirer as requester and this wrapper as the state. Later callbacks can cast that
 * state back to recover the original request and state.
 */
namespace Beldevo.Workflow.Resource
{
	public class AcquireWrapper : ICompeting
	{
		private ICompeting _compete;
		private IAcquire _outer;

		private object _state;
		private IAcquire _request;
		private int _prior;
		public AcquireWrapper(ICompeting compete, IAcquire outer)
		{
			_outer = outer;
			_compete = compete;
		}

		#region ICompeting Members

		public IAcquire Request
		{
			get { return _request; }
		}

		public object CompetingState
		{
			get { return _state; }
		}

		public int Priority
		{
			get { return _prior; }
		}

		public IResource Resource
		{
			get { return _compete.Resource; }
		}

		/// <summary>
		/// Taken from the wrapped competitor's resource, not from this wrapper.
		/// </summary>
		public bool Hold
		{
			get { return Resource.Hold; }
		}

		public void Compete(IAcquire request, int priority, object state)
		{
			_request = request;
			_prior = priority;
			_state = state;
			_compete.Compete(_outer, priority, this);
		}

		#endregion
	}
}
