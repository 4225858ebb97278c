/*
 * Keeps TIFF preview sessions in a static map by session id and expires idle ones. Creating a
 * session starts a sweeper thread if none is running. Every 30 seconds the sweeper removes and
 * clears sessions idle longer than 30 seconds, so a session lives roughly 30 to 60 seconds past
 * its last access. When the map empties, the sweeper sets clearThread to null and exits, so the
 * next creation starts a new one.
 */
using System;
using System.Collections;
using System.Threading;
using System.Diagnostics;

namespace Beldevo.Brabetra.Preview
{
	public class TiffPreviewSessionManager
	{
		private static TimeSpan TIME_OUT = new TimeSpan(0, 0, 30);

		private static Thread clearThread = null;

		private static Hashtable sessionIDSessionMap = new Hashtable();

		private static void ClearThreadProc()
		{
			Debug.WriteLine("Clear thread started.");	

			while (true)
			{
				Thread.Sleep(TIME_OUT);

				// Expired sessions are removed only after enumeration ends, because a Hashtable
				// cannot change while its keys are being enumerated.
				IList expiredSessionList = new ArrayList();

				lock (sessionIDSessionMap)
				{
					foreach (int id in sessionIDSessionMap.Keys)
					{
						DateTime now = DateTime.Now;
						TiffPreviewSession session = (TiffPreviewSession) (sessionIDSessionMap[id]);

						if (now - session.LastAccess > TIME_OUT)
						{
							expiredSessionList.Add(session);	
						}	
					}

					foreach (Object obj in expiredSessionList)
					{
						TiffPreviewSession session = (TiffPreviewSession) obj;
						sessionIDSessionMap.Remove(session.SessionID);
						session.Clear();
					}

					if (sessionIDSessionMap.Count == 0)
					{
						clearThread = null;
						
						Debug.WriteLine("Clear thread stopped.");	

						break;
					}
				}
			}
		}

		public static int CreateTiffPreviewSession(int jobID, int nodeID,string tiffName, string tiffPath, string screenResolution)
		{
			lock (sessionIDSessionMap)
			{
				TiffPreviewSession session = TiffPreviewSession.CreateTiffPreviewSession(jobID, nodeID, tiffName,tiffPath, screenResolution);
				sessionIDSessionMap.Add(session.SessionID, session);

				if (clearThread == null)
				{
					clearThread = new Thread(new ThreadStart(ClearThreadProc));
					clearThread.Start();
				}
				
				return session.SessionID;
			}
		}

		public static TiffPreviewSession GetTiffPreviewSession(int sessionID)
		{
			lock (sessionIDSessionMap)
			{
				return (TiffPreviewSession) (sessionIDSessionMap[sessionID]);
			}
		}
	}
}
