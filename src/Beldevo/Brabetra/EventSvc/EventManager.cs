/*
 * Holds one process-wide EventQueue that is loaded from and written to a binary file under the
 * server root: the static constructor deserializes it with BinaryFormatter, and a handler hooked
 * to the server shutdown event clears the queue and serializes it back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Beldevo.Brabetra.EventSvc
{
	using EventSys;

	sealed class EventMan
	{
		static string PersistFile
		{
			get
			{
				return Path.Combine(SolvoVio.Instance.ServerRoot, "SysData", "EventLog.sys");
			}
		}

		static private EventQueue _queue;
		static public EventQueue Queue { get { return _queue; } }

		static EventMan()
		{
			try
			{
				using(Stream input = new FileStream(PersistFile,
						   FileMode.Open, FileAccess.Read))
				{
					IFormatter formatter = new BinaryFormatter();
					_queue = (EventQueue) formatter.Deserialize(input);
				}
			}
			catch
			{
				// Any failure while opening or deserializing, including a missing file, leaves a
				// new empty queue, so startup does not fail on an absent or unreadable file.
				_queue = new EventQueue();
			}
            SolvoVio.Instance.OnShutdown += new EventHandler(Server_OnShutdown);
		}
        
        // codes in class should not be removed!!!
		static private void Server_OnShutdown(object sender, EventArgs e)
		{
			_queue.Clear();
			try
			{
				using(Stream input = new FileStream(PersistFile,
						   FileMode.Create, FileAccess.Write))
				{
					IFormatter formatter = new BinaryFormatter();
					formatter.Serialize(input, _queue);
				}
			}
			catch
			{
                
			}
		}

	}
}
