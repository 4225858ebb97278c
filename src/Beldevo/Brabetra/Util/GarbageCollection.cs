/*
 * Moves files and folders out of their place into a recycle area under the server setup folder,
 * and deletes them there on a low-priority background thread. The single instance comes from
 * GetInstance. Its constructor reads the base path from the registry, replays leftovers recorded
 * in autotrash.ini, then starts the worker, which keeps deleting loose files and whole subfolders
 * of the base path. AddFiles2RecycleList and AddDirectory2RecycleList only rename items into that
 * area. When a move or delete fails, the path and its last-write time go into recycleFileList.
 * Dispose writes that list back to autotrash.ini and stops the worker, so the next construction
 * can retry the entries.
 */
using System;
using Beldevo.Utils;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;



namespace Beldevo.Brabetra.Util
{
	[Serializable]
	public class GarbageCollection : MarshalByRefObject , IDisposable
	{
		private const string strAutoTrash = "autotrash";
        /// <summary>
        /// Kept in the base folder; the worker skips this name, so the list survives its deletion
        /// passes.
        /// </summary>
        private const string strAutoTrashIni = "autotrash.ini";

		/// <summary>
		/// Lazily created by GetInstance; the constructor is private, so that call is the only way
		/// to get an instance.
		/// </summary>
		private static GarbageCollection m_garbageCollection = null;

        /// <summary>
        /// Set in the constructor to the base path plus autotrash.ini; the load step reads this one
        /// file and Dispose overwrites it.
        /// </summary>
        private string strAutoTrashIniFilePath = "";        //指向autotrash.ini文件的路径

        /// <summary>
        /// Holds the parsed file while loading; Dispose replaces it with an empty accessor before
        /// writing, so loaded values are never written back as they were.
        /// </summary>
        private INIFileAccessor iniAutoTrashFile = null;     //autotrash.ini的操作类


        /// <summary>
        /// One item that could not be moved or deleted, kept until Dispose persists it.
        /// </summary>
        private class RecycleFile
        {
            public string strFileName;
            /// <summary>
            /// A Windows file time from ToFileTime. On reload an entry is retried only when the
            /// item's current last-write time equals this number, so an item changed since then is
            /// left alone.
            /// </summary>
            public long lLastWriteTime;
            public bool bDir;

            public RecycleFile(string strFileName, long lLastWriteTime, bool bDir)
            {
                this.strFileName = strFileName;
                this.lLastWriteTime = lLastWriteTime;
                this.bDir = bDir;
            }
        }

        /// <summary>
        /// Filled only by the two Add methods when a move or delete fails, and read only by
        /// Dispose; nothing in this class retries these entries while the process runs.
        /// </summary>
        private List<RecycleFile> recycleFileList = new List<RecycleFile>();        //保存要添加进去autotrash.ini文件中的内容



		/// <summary>
		/// The first call also runs the constructor's registry read, ini replay and thread start.
		/// </summary>
		public static GarbageCollection GetInstance()
		{
			if(m_garbageCollection == null) 
			{
				m_garbageCollection = new GarbageCollection();
			}

			return m_garbageCollection;
		}

		/// <summary>
		/// Each call makes a new folder named by a fresh GUID directly under the base path; the
		/// worker deletes subfolders recursively, so anything moved in here goes with it.
		/// </summary>
		public string GetUniqueRecyclePath()
		{
					
			string strTempPath = "";

			try
			{
				strTempPath = m_strBasePath+"\\"+Guid.NewGuid().ToString();

				Directory.CreateDirectory(strTempPath);

		
			}
			catch(Exception err)
			{
                Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection GetUniqueRecyclePath {0} exception: {1}", strTempPath, err.Message));
				
				strTempPath = "";
			}

			return strTempPath;
		}

		public void AddFiles2RecycleList(List<string> strFileList)
		{
			// Returning early avoids creating an empty recycle folder for an empty list.
			if(strFileList.Count == 0)
				return;

			// One recycle folder is shared by the whole batch; only a file whose name is already
			// taken there gets a folder of its own.
			string strRecyclePath = GetUniqueRecyclePath();

			//逐一把文件从原来的文件夹中删除

			foreach(string item in strFileList)
			{
				//后缀名需要为lnk的话，就直接进行删除操作（lnk文件是快捷方式，快捷方式没有存储意义，而且文件后缀名为lnk在回程过程中经常会出现拷贝失败）
				if (item.Length > 4)
				{
					// For a path ending in ".LNK" the case-insensitive compare matches; paths of
					// four characters or fewer skip this check and are moved instead.
					string strSuffix = item.Substring(item.Length - 4);
					if (string.Compare(strSuffix, ".lnk", true) == 0)
					{
						try
						{
							File.Delete(item);
						}
						catch (Exception err)
						{
							if (File.Exists(item))      //delete操作不成功，就把待删除的文件保存到回收站中的一个队列中，等回收站的线程在后台把这个队列再慢慢删除
							{
								DateTime dt = File.GetLastWriteTime(item);
								RecycleFile recycleFile = new RecycleFile(item, dt.ToFileTime(), false);
								recycleFileList.Add(recycleFile);

								Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection File.Move from AddFiles2RecycleList exception: {0}", err.Message));
							}
						}

						continue;
					}
				}

				// Takes the text after the last backslash; with no backslash LastIndexOf gives -1
				// and the whole path is used. For example, "C:\data\a.txt" gives "a.txt".
				int index = item.LastIndexOf('\\');

				string strFileName = item.Substring(index+1);

				string strNewPath = strRecyclePath+"\\"+strFileName;

				// Inputs such as "C:\x\a.txt" and "C:\y\a.txt" would collide in the shared folder,
				// so the second goes into a fresh GUID folder.
				if (File.Exists(strNewPath))
					strNewPath = GetUniqueRecyclePath()+"\\"+strFileName;

				try
				{
					File.Move(item, strNewPath);
				}
				catch(Exception err)
				{
                    // The entry is queued only when the source still exists, so a file that
                    // vanished meanwhile is dropped without a trace line.
                    if (File.Exists(item))      //move操作不成功，就把待删除的文件保存到回收站中的一个队列中，等回收站的线程在后台把这个队列再慢慢删除
                    {
                        DateTime dt = File.GetLastWriteTime(item);
                        RecycleFile recycleFile = new RecycleFile(item, dt.ToFileTime(), false);
                        recycleFileList.Add(recycleFile);

                        Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection File.Move from AddFiles2RecycleList exception: {0}", err.Message));
                    }
				}
			}

		}

		public void AddDirectory2RecycleList(List<string> strDirList)
		{
			if(strDirList.Count == 0)
				return;

			//逐一把文件夹从原来的文件夹中删除

			foreach(string item in strDirList)
			{

				// Unlike files, each folder is itself renamed to a new GUID path directly under
				// the base path, so the worker's recursive subfolder delete removes it.
				string strFileName = m_strBasePath+"\\"+Guid.NewGuid().ToString();

				string strNewPath = strFileName;

				//把待删除的文件夹移到回收站中一个文件夹中，然后这个文件夹会由在后台运行的线程自行删除

				try
				{
					Directory.Move(item, strNewPath);
				}
				catch(Exception err)
				{
                    if (Directory.Exists(item))     //move操作没成功，就把待删除的文件夹保存到回收站中的一个队列中，等回收站的线程在后台把这个队列再慢慢删除
                    {
                        DateTime dt = Directory.GetLastWriteTime(item);
                        RecycleFile recycleFile = new RecycleFile(item, dt.ToFileTime(), true);
                        recycleFileList.Add(recycleFile);

                        Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection Directory.Move from AddDirectory2RecycleList exception: {0}", err.Message));
                    }
				}
			}

		}


        /// <summary>
        /// The base path is set before the ini replay because the Add methods build their targets
        /// from it. The thread starts last, after the replay has moved leftovers into the recycle
        /// area.
        /// </summary>
        private GarbageCollection()
        {
            m_bCreated = true;

            m_Thread = new Thread(new ThreadStart(Execute));
            m_Thread.Priority = ThreadPriority.Lowest;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Beldevo\\Elecroc");
            m_strBasePath = (string)key.GetValue("Server_SetupDir");

            // The setup folder value becomes <setup>\Jobs\autotrash, the root every other path
            // here is built on.
            m_strBasePath += "\\Jobs\\autotrash";

            key.Close();

            key = null;


            //从autotrash.ini文件中取出待删除的文件列表 和 文件夹列表

            strAutoTrashIniFilePath = m_strBasePath + "\\" + strAutoTrashIni;//autotrash.ini文件的路径

            if (!Directory.Exists(m_strBasePath))
            {
                try
                {
                    Directory.CreateDirectory(m_strBasePath);
                }
                catch (Exception err)
                {
                    Trace.WriteLine(String.Format("[Elecroc_WebServer] Create autotrash directroy failed: {0}", err.Message));
                    // With m_bCreated false the ini is not read, the thread never starts and
                    // Dispose writes nothing.
                    m_bCreated = false;
                }
            }

            if (m_bCreated == true)
            {
                try
                {
                    //file is not exist,create file
                    if (!File.Exists(strAutoTrashIniFilePath))
                    {
                        // Creating an empty file first lets the reader below open it on a first
                        // run.
                        TextWriter file1 = new StreamWriter(strAutoTrashIniFilePath);
                        file1.Close();
                    }


                    TextReader reader = new StreamReader(strAutoTrashIniFilePath);
                    iniAutoTrashFile = new INIFileAccessor(reader);
                    reader.Close();

                    List<string> dirList = new List<string>();
                    // Sections DirList and FileList each hold Num as the entry count and Num0,
                    // Num1 and so on as "path|filetime", the layout Dispose writes.
                    string tempStr1 = iniAutoTrashFile.GetValue("DirList", "Num");
                    int iTemp = 0;
                    if (tempStr1 != null)
                        iTemp = int.Parse(tempStr1);
                    for (int i = 0; i < iTemp; i++)
                    {
                        string tempStr2 = string.Format("Num{0}", i);
                        string tempStr3 = iniAutoTrashFile.GetValue("DirList", tempStr2);

                        if (tempStr3 != null)
                        {
                            string[] tempString = tempStr3.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                            string tempPath = tempString[0];
                            if (Directory.Exists(tempPath))
                            {
                                DateTime dt = Directory.GetLastWriteTime(tempPath);
                                long dt1 = dt.ToFileTime();

                                string tempTime = tempString[1];
                                long dt2 = long.Parse(tempTime);

                                // Only unchanged items are re-queued; a folder written to after it
                                // was recorded has a different file time and stays where it is.
                                if (dt1 == dt2)
                                {
                                    dirList.Add(tempPath);
                                }
                            }
                        }
                    }
                    // Runs the normal move logic, so entries that fail again go back into
                    // recycleFileList.
                    AddDirectory2RecycleList(dirList);


                    List<string> fileList = new List<string>();
                    tempStr1 = iniAutoTrashFile.GetValue("FileList", "Num");
                    iTemp = 0;
                    if (tempStr1 != null)
                        iTemp = int.Parse(tempStr1);
                    for (int i = 0; i < iTemp; i++)
                    {
                        string tempStr2 = string.Format("Num{0}", i);
                        string tempStr3 = iniAutoTrashFile.GetValue("FileList", tempStr2);
                        if (tempStr3 != null)
                        {
                            string[] tempString = tempStr3.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                            string tempPath = tempString[0];
                            if (File.Exists(tempPath))
                            {
                                DateTime dt = File.GetLastWriteTime(tempPath);
                                long dt1 = dt.ToFileTime();

                                string tempTime = tempString[1];
                                long dt2 = long.Parse(tempTime);

                                if (dt1 == dt2)
                                {
                                    fileList.Add(tempPath);
                                }
                            }
                        }
                    }
                    // After both replays the file is emptied, so the old entries live only in
                    // memory until Dispose rewrites it. An exception anywhere above skips the
                    // clearing and is only traced.
                    AddFiles2RecycleList(fileList);


                    //清除autotrash.ini文件中的所有内容
                    TextWriter textWriter = new StreamWriter(strAutoTrashIniFilePath);
                    textWriter.Close();


                }
                catch (Exception err)
                {
                    Trace.WriteLine(String.Format("[Elecroc_WebServer] load autotrash ini  file {0} failed: {1}", strAutoTrashIniFilePath, err.Message));
                }
            }

            if (m_bCreated)
			{
				m_Thread.Start();
			}
		}

        /// <summary>
        /// Runs Dispose(false) without setting m_bAbort, so the worker loop keeps going and the
        /// Join waits the full timeout before Abort.
        /// </summary>
        ~GarbageCollection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Persists queued failures, then stops the worker; the work is skipped when the base
        /// folder was never created, but disposed is still set so a second call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed && m_bCreated == true)
            {
                try
                {
                    iniAutoTrashFile = new INIFileAccessor();//清空之前的所有内容
                    // Separate counters keep each section's keys running from Num0, matching the
                    // constructor's read loop.
                    int fileNum = 0;
                    int dirNum = 0;
                    //要添加进去autotrash.ini文件的操作

                    foreach (RecycleFile file in recycleFileList)
                    {
                        if (file.bDir)
                        {
                            string key = string.Format("Num{0}", dirNum);
                            string value = string.Format("{0}|{1}", file.strFileName, file.lLastWriteTime);
                            iniAutoTrashFile.Add("DirList", key, value);
                            dirNum += 1;
                        }
                        else
                        {
                            string key = string.Format("Num{0}", fileNum);
                            string value = string.Format("{0}|{1}", file.strFileName, file.lLastWriteTime);
                            iniAutoTrashFile.Add("FileList", key, value);
                            fileNum += 1;
                        }
                    }

                    // Written after the entries so each count equals the keys added; with an empty
                    // list both are "0".
                    iniAutoTrashFile.Add("DirList", "Num", dirNum.ToString());
                    iniAutoTrashFile.Add("FileList", "Num", fileNum.ToString());



                    //把文件列表 和 文件夹列表 保存到autotrash.ini文件中
                    TextWriter textWriter = new StreamWriter(strAutoTrashIniFilePath);
                    iniAutoTrashFile.SaveToStream(textWriter);
                    textWriter.Close();

                    // Gives the worker up to five seconds to see m_bAbort and leave its loop
                    // before it is aborted.
                    bool bFinished = m_Thread.Join(5*1000);
                    if(bFinished == false)
                    {
                        m_Thread.Abort();
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(string.Format("[Elecroc_WebServer] Thread abort: {0}", e.Message));
                }
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            // Set before Dispose(true) so the worker can leave its loop during the Join.
            m_bAbort = true;

            // Call our helper method.
            // Specifying "true" signifies that
            // the object user triggered the cleanup.
            Dispose(true);

            // Now suppress finalization.
            GC.SuppressFinalize(this);
        }

        private string m_strBasePath;

        /// <summary>
        /// True only when the base folder exists or was created; gates the ini load, the thread
        /// start and Dispose.
        /// </summary>
        private bool m_bCreated = false;

        protected bool IsCreated
        {
            get
            {
                return m_bCreated;
            }
        }

        private Thread m_Thread = null;

        private bool m_bAbort = false;

        /// <summary>
        /// Each pass deletes every top-level file but the ini, sleeps 500 ms, then deletes each
        /// subfolder recursively with 100 ms between folders. Errors are only traced, so a locked
        /// item is retried on the next pass.
        /// </summary>
        protected void Execute()
        {
            while (!m_bAbort)
            {
                try
                {
                    string[] strFileList = Directory.GetFiles(m_strBasePath);

                    if (strFileList.Length > 0)
                    {
                        foreach (string item in strFileList)
                        {
                            try
                            {
                                int index = item.LastIndexOf('\\');

                                string strFileName = item.Substring(index + 1);

                                // A case-sensitive compare on the bare name, matched against the
                                // list file that Dispose writes and the constructor reads.
                                if (string.Compare(strFileName, strAutoTrashIni) == 0)      //不删除atuotrash.ini文件
                                {
                                    continue;
                                }

                                File.Delete(item);
                            }
                            catch (Exception err)
                            {
                                Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection Delete file exception: {0}", err.Message));
                            }

                            if (m_bAbort)
                                break;
                        }
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection Directory.GetFiles exception: {0}", err.Message));
                }

                Thread.Sleep(500);

                if (m_bAbort)
                    break;

                try
                {
                    string[] strDirList = Directory.GetDirectories(m_strBasePath);

                    foreach (string item in strDirList)
                    {
                        try
                        {
                            Directory.Delete(item, true);
                        }
                        catch (Exception err)
                        {
                            Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection Directory.Delete exception: {0}", err.Message));
                        }

                        if (m_bAbort)
                            break;

                        Thread.Sleep(100);
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLine(string.Format("[Elecroc_WebServer] GarbageCollection Directory.GetDirectories exception: {0}", err.Message));
                }
            }

            Trace.WriteLine("[Elecroc_WebServer] GarbageCollection Thread finished");
        }

        

		private bool disposed = false;

    }
}
