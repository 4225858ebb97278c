using Debug = System.Diagnostics.Debug;

namespace Beldevo.Workflow.Resource
{
	/// <summary>
	/// Competing context for resource 
	/// </summary>
	class Competing : ICompeting
	{
		/// <summary>
		/// Starts at int.MinValue so a first request wins unless its priority is exactly
		/// int.MinValue, which is superseded at once.
		/// </summary>
		private int _prior = int.MinValue;
		private Beldevo.Workflow.Resource.IAcquire _ac;
		private object _state;
		private IResource _res;

		/// <summary>
		/// The resource context within
		/// </summary>
		public IResource Resource
		{
			get
			{
				return _res;
			}
		}

		/// <summary>
		/// Is the resource held or not.
		/// </summary>
		public bool Hold
		{
			get
			{
				return Resource.Hold;
			}
		}

		/// <summary>
		/// Compete resource acquiring.
		/// </summary>
		/// <param name="request">request from</param>
		/// <param name="priority">priority of the request</param>
		/// <param name="state">state of the request</param>
		void ICompeting.Compete(IAcquire request, int priority, object state)
		{
			// Strictly greater, so a tie keeps the earlier winner. Priorities 3, 5, 5: 3 wins, 5
			// supersedes it, the second 5 is superseded; Prior stays 5.
			if (priority > _prior)
			{
				if (_ac != null)
				{
					_ac.Superseded(_prior, _state);
				}
				_prior = priority;
				_ac = request;
				_state = state;
			}
			else
			{
				request.Superseded(priority, state);
			}
		}

		public Competing(IResource resource)
		{
			_res = resource;
		}

		/// <summary>
		/// Resource request which has won the competing.
		/// </summary>
		public IAcquire Requesting
		{
			get
			{
				return _ac;
			}
		}

		/// <summary>
		/// Acquired priority.
		/// </summary>
		public int Prior
		{
			get
			{
				return _prior;
			}
		}

		/// <summary>
		/// Before <see cref="IAcquire.Acquired"/>.<br />
		/// Resource acquiring done
		/// </summary>
		/// <param name="res">acquired resource</param>
		public void Acquired(IResHold res)
		{
			// Call only after some request has won; _ac is null until then.
			_ac.Acquired(res, _prior, _state);
		}
	}
}
