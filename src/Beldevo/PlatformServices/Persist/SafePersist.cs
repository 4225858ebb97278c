/*
 * Collects objects waiting to be persisted, using a dictionary as a set. Save records an object,
 * and saving it again leaves one entry. Snatch hands over all recorded objects and empties the
 * collection.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.PlatformServices.Persist
{
    /// <summary>
    /// 存储要被存储的持续性对象
    /// </summary>
    class SafePersist //持续机
    {
        /// <summary>
        /// //存储要被存储的持续性对象 
        /// </summary>
        Dictionary<IPersist, object> _saving = new Dictionary<IPersist, object>(32);


		#region 访问
		//使用的对象。
		public object SyncRoot
		{
			get { return _saving; }
		}

		/// <summary>
		/// 正在保存对象的数量
		/// </summary>
		public int Count
		{
			get { return _saving.Count; }
		}

		public void Save(IPersist pool)
		{
			_saving[pool] = null;
		}

		/// <summary>
		/// 夺回其中的对象表
		/// </summary>
		/// <returns></returns>
		public IPersist[] Snatch()
		{
			IPersist[] lays;
			lock (SyncRoot)
			{
				lays = new IPersist[Count];
				// Copying and clearing under the same lock means each entry returned here is also
				// removed before the lock is released.
				_saving.Keys.CopyTo(lays, 0);
				_saving.Clear();
			}
			return lays;
		}

        #endregion
    }
}
