/*
 * Tracks whether an activity is Active, Stopped or changing state (Alter) using a hold count and a
 * count of pending exclusive lockers, with the instance itself as the monitor. Callers take a hold
 * with Start*, Hold* or HoldCurrent and give it back with ReleaseHold. A changer calls Lock to
 * wait until no holds remain, then SetActive or SetStopped to publish the new state and hand over
 * to the next waiting locker. Example: with two holds, Lock waits; the second ReleaseHold drops
 * the count to zero, sets Alter and pulses, so Lock returns true.
 */
using System;

using System.Threading;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// Represents an activity which can be active, stopped or 
	/// in alternating state
	/// </summary>
	public class Activity : IActivity
	{
		#region State enumeration

		/// <summary>
		/// Represents the state of a activity
		/// </summary>
		[Serializable]
		public enum State
		{
			/// <summary>
			/// Alternating
			/// </summary>
			Alter = 0,
			/// <summary>
			/// Active
			/// </summary>
			Active = 1,
			/// <summary>
			/// Stopped 停止
			/// </summary>
			Stopped = 2
		}
		#endregion

		State _state = State.Stopped;
		/// <summary>
		/// Number of outstanding holds; Lock can only win once this reaches zero.
		/// </summary>
		int _hold;
		/// <summary>
		/// Number of callers that hold or are waiting for the exclusive lock; while above zero,
		/// Start* and HoldCurrent refuse new holds so the lockers are not starved.
		/// </summary>
		int _alt;

		#region Properties
		/// <summary>
		/// Syncronization object for status operation.
		/// </summary>
		public object SyncHold
		{
			get { return this; }
		}

		/// <summary>
		/// These public state properties read the field without locking; the IActivity versions
		/// below wrap the same reads in lock(SyncHold).
		/// </summary>
		public bool Active
		{
			get { return _state == State.Active; }
		}

		public bool Stopped
		{
			get { return _state == State.Stopped; }
		}

		public bool Alter
		{
			get { return _state == State.Alter; }
		}

		public bool Exclusive
		{
			get { return _alt > 0; }
		}

		bool IActivity.Active
		{
			get
			{
				lock (SyncHold)
				{
					return Active;
				}
			}
		}

		bool IActivity.Stopped
		{
			get
			{
				lock (SyncHold)
				{
					return Stopped;
				}
			}
		}

		bool IActivity.Exclusive
		{
			get
			{
				lock (SyncHold)
				{
					return Exclusive;
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Unlike HoldActive, this refuses while any exclusive lock is held or pending.
		/// </summary>
		public bool StartActive()
		{
			lock (SyncHold)
			{
				if (Exclusive)
				{
					return false;
				}
				return HoldActive();
			}
		}
		public bool HoldActive()
		{
			lock (SyncHold)
			{
				if (Active)
				{
					_hold++;
					return true;
				}
			}
			return false;
		}
		public bool StartStopped()
		{
			lock (SyncHold)
			{
				if (Exclusive)
				{
					return false;
				}
				return HoldStopped();
			}
		}
		public bool HoldStopped()
		{
			lock (SyncHold)
			{
				if (Stopped)
				{
					_hold++;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Takes a hold whatever the state, unless a locker is pending.
		/// </summary>
		public bool HoldCurrent()
		{
			lock (SyncHold)
			{
				if (Exclusive)
				{
					return false;
				}
				_hold++;
			}
			return true;
		}
		public void ReleaseHold()
		{
			lock (SyncHold)
			{
				if (--_hold > 0)
				{
					return;
				}

				// Only the release that brings holds to zero wakes one waiting locker.
				if (Exclusive)
				{
					_state = State.Alter;
					Monitor.Pulse(SyncHold);
				}
			}
		}

		private bool TimeoutButLocked
		{
			get
			{
				// A Wait that timed out just as this caller became the only locker and the state
				// was already switched to Alter still counts as success.
				return _alt == 1 && Alter;
			}
		}

		private bool Wait(int timeout)
		{
			return Monitor.Wait(SyncHold, timeout);
		}

		/// <summary>
		/// Lock the activity to alternation
		/// </summary>
		/// <returns>True if success</returns>
		public bool Lock(int timeout)
		{
			lock (SyncHold)
			{
				// With no holds and no other lockers the lock is granted without waiting.
				if (_hold + _alt == 0)
				{
					_alt = 1;
					_state = State.Alter;
					return true;
				}
				_alt++;
				// Monitor.Wait needs the monitor to be held, which the enclosing lock ensures.
				if (!Wait(timeout))
				{
					if (TimeoutButLocked)
					{
						return true;
					}
					_alt--;
					return false;
				}
			}
			return true;
		}

		private void SetState(State state, int hold)
		{
			lock (SyncHold)
			{
				_hold = hold;
				_alt--;
				// The new state is published only if no locker is left or new holds were given;
				// otherwise the next waiting locker is pulsed and the state stays Alter.
				if (_alt == 0 || hold > 0)
				{
					_state = state;
					return;
				}
				Monitor.Pulse(SyncHold);
			}
		}
		public void SetActive()
		{
			SetActive(0);
		}
		public void SetStopped()
		{
			SetStopped(0);
		}
		/// <param name="hold"></param>
		public void SetActive(int hold)
		{
			SetState(State.Active, hold);
		}
		/// <param name="hold"></param>
		public void SetStopped(int hold)
		{
			SetState(State.Stopped, hold);
		}
		#endregion
	}
}
