/*
 * Runs queued callbacks one at a time on a dedicated thread started by the constructor. Each item
 * is stored as two consecutive queue entries, callback then state, and both are taken out under
 * the queue's lock. The thread is background while idle and foreground once work is queued, so
 * pending work keeps the process alive.
 */
using System;
using System.Threading;
using System.Collections;

namespace Beldevo.Threading
{
	public sealed class TaskThread
	{
		Thread _task;
		private Queue _item = new Queue();
		private void TaskLoop()
		{
			for (; ; )
			{
				object data;
				WaitCallback proc;
				lock (_item.SyncRoot)
				{
					if (_item.Count == 0)
					{
						_task.IsBackground = true;

						Monitor.Wait(_item.SyncRoot);
					}
					proc = (WaitCallback)_item.Dequeue();
					data = _item.Dequeue();
				}
				proc(data);
			}
		}

		private void Entry()
		{ 
			for (; ; )
			{ 
				// A failing callback's exception is swallowed and the loop restarts, so the thread
				// survives it. An abort is rethrown by the runtime at the end of the catch, which
				// ends the thread.
				try
				{
                   TaskLoop();
				}
				catch (Exception)
				{}
			}
		}

		/// <summary>
		/// 从线程
		/// </summary>
		public Thread Slave
		{
			get { return _task; }	
		}

		/// <summary>
		/// 线程遗留的任务数量
		/// </summary>
		public int TaskCount
		{
			get
			{
				int count;
				lock (_item.SyncRoot)
				{
					count = _item.Count;
				}	
				return count;
			}
		}

		public TaskThread()
        {
            _task = new Thread(Entry);
			_task.Start();
        }

		public void QueueItem(WaitCallback proc)
		{
			QueueItem(proc, null);
		}

		public void QueueItem(WaitCallback proc, object data)
		{
			lock (_item.SyncRoot)
			{
				if (_item.Count == 0)
				{
					_task.IsBackground = false;
				}
				_item.Enqueue(proc);
				_item.Enqueue(data);

				Monitor.Pulse(_item.SyncRoot);
			}
		}

		public void QueueItemEx(WaitCallback proc, params object[] data)
		{
			QueueItem(proc, data);
		}

		public void Terminate(bool wait)
		{
			_task.Abort();
			if (wait)
			{
				_task.Join();
			}
		}

		private void DoExit(object state)
		{ 
			_task.Abort();
		}

		public void Exit()
		{
			// The abort is queued behind earlier work, whereas Terminate aborts at once.
			QueueItem(DoExit);
		}
		public void WaitExit()
		{
			Exit();
			Slave.Join();
		}
	}
}
