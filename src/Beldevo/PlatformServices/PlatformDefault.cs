/*
 * Offers two shutdown paths: objects implementing IShutdownNotify are kept as keys of a
 * synchronized Hashtable stored in Transient and called by Fire(), while OnShutdown handlers are
 * connected to PlatformEvent under the ShutdownEventArgs type and reached through
 * Fire(ShutdownEventArgs).
 */
using System;
using System.Collections;
using System.Reflection;

using Beldevo.Threading;

namespace Beldevo.PlatformServices
{
	public sealed class ShutdownNotify
	{
		#region unsafe API
		public static void Register(IShutdownNotify obj)
		{
			// Hashtable.Add throws ArgumentException if the same object is registered twice.
			Instance.Add(obj, null);
		}

		public static void Unregister(IShutdownNotify obj)
		{
			Instance.Remove(obj);
		}

		public static void Fire()
		{
			// Iterating a clone lets a Shutdown call register or unregister without breaking the
			// loop.
			IDictionary map = (IDictionary)(Instance.Clone());

			foreach (IShutdownNotify o in map.Keys)
			{
				o.Shutdown();
			}
		}
		#endregion

		#region safe API
		public static event EventHandler OnShutdown
		{
			add { PlatformEvent.Events.Connect(typeof(ShutdownEventArgs), value); }
			remove { PlatformEvent.Events.Disconnect(typeof(ShutdownEventArgs), value); }
		}

		public static void Fire(ShutdownEventArgs e)
		{
			PlatformEvent.Convey(e);
		}
		#endregion

		private static Type KeyType
		{
			get { return typeof(IShutdownNotify); }
		}

		private static Hashtable Instance
		{
			get
			{
				Hashtable lph = (Hashtable)Transient.Find(KeyType);
				if (lph != null)
				{
					return lph;
				}

				lock (KeyType)
				{
					if (Transient.IsDefined(KeyType))
					{
						return (Hashtable)Transient.Find(KeyType);
					}
					lph = Hashtable.Synchronized(new Hashtable());
					Transient.Add(KeyType, lph);
				}
				return lph;
			}
		}
	}
}
