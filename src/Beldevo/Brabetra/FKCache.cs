/*
 * Defines a lock object that hands out read and write lock handles, along with serializable handle
 * types whose ReleaseLock the holder calls when finished. MutualLock derives from
 * MarshalByRefObject, so remote callers use it by reference, while the handles are marked
 * serializable.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using System.Threading;

namespace Beldevo.Brabetra
{
	#region Wrappers
	
	#region ReadLockWrapper

	[Serializable]
	public class ReadLockWrapper : LockWrapper
	{
		public ReadLockWrapper(MutualLock Lock) 
		{
			
			
		}

		public override void ReleaseLock()
		{
			
		}
		
	}

	#endregion

	#region WriteLockWrapper

	[Serializable]
	public class WriteLockWrapper : LockWrapper
	{
		public WriteLockWrapper(MutualLock Lock) 
		{
			
			
		}

		public override void ReleaseLock()
		{
			
		}
	}

	#endregion

	#region LockWrapper

	[Serializable]
	public abstract class LockWrapper
	{
		/// <summary>
		/// Releases the lock.
		/// </summary>
		public abstract void ReleaseLock();
	}


	#endregion

    #region MutualLock

	/// <summary>
	/// Callers pair LockRead or LockWrite with ReleaseLock on the returned handle, and TryLockRead
	/// or TryLockWrite with UnlockRead or UnlockWrite. The constructor is internal, so only this
	/// assembly creates instances.
	/// </summary>
	public class MutualLock : MarshalByRefObject
	{
		
		public LockWrapper LockRead(int timeout)
		{
			
			return new ReadLockWrapper(this);

		}
		
		public LockWrapper LockWrite(int timeout)
		{
			return new WriteLockWrapper(this);
		}

		
		public bool TryLockRead(int timeout)
		{
			
			return true;
		}

		public bool TryLockWrite(int timeout)
		{
			
			return true;
		}

		public void UnlockRead()
		{
			
		}

		public void UnlockWrite()
		{
			
		}

		/// <summary>
		/// Internal access only
		/// </summary>
		internal MutualLock() { }

	
	}

	#endregion
	#endregion
}
