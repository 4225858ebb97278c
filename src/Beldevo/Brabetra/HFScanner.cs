/*
 * Polls registered hot folders on a timer and moves arriving files into a Ready subfolder inside
 * each one. A single shared instance maps each folder path to its HFElement settings. AddFolder
 * and RemoveFolder edit that map under a lock and start or stop a one-shot timer; each timer
 * callback copies the map, scans every folder, then schedules the next pass after Interval. A scan
 * moves files with a listed extension, optionally walks subfolders into matching folders under
 * Ready, names extensionless files by reading their first bytes, moves remaining files too, and
 * deletes subfolders that are left empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.JobSvc;

namespace Beldevo.Brabetra
{
	/// <summary>
	/// HotFolder Scaner
	/// </summary>
    internal class HFScanner
    {
        /// <summary>
        /// The timer is always set with no period. The next run is scheduled only at the end of
        /// OnTimer or when AddFolder adds the first folder.
        /// </summary>
        protected Timer _timer;
        protected void OnTimer(object state)
        {
            DictionaryEntry[] map;
            // The map is copied under the lock so that folders can be added or removed while the
            // slow scan runs without holding it.
            lock (this)
            {
                map = new DictionaryEntry[_map.Count];
                _map.CopyTo(map, 0);
            }
            foreach (DictionaryEntry e in map)
            {
                string path = (string)e.Key;
                HFElement h = (HFElement)e.Value;
                try
                {
                    // Ready is created inside the hot folder and passed as both destination and
                    // origin, so the recursive scan skips it.
                    string moveto = path + @"\Ready";
                    if (!Directory.Exists(moveto)) Directory.CreateDirectory(moveto);
                    ScanFolder(path, moveto, h);
                }
                catch 
                {
                    // A failure in one folder is only logged, and the remaining folders are still
                    // scanned.
                    Debug.WriteLine(string.Format("Exception thrown when scanning {0}.", path));
                    Debug.WriteLine(string.Format("On behalf of Job {0}, Node {1}", h.JobID, h.NodeID));
                }
            }
            // This re-arms the timer for one more pass; if Interval could not be read it is
            // Timeout.Infinite, and polling stops.
            _timer.Change(Interval, -1);
        }
        /// <summary>
        /// Matching uses object.Equals, which for strings is an exact case-sensitive comparison.
        /// The content checks below therefore run only when the pattern list contains PDF, PS, EPS
        /// or TIF in upper case.
        /// </summary>
        protected int ArrayInx(object obj, Array arr)
        {
            for (int i = 0; i < arr.Length; ++i)
                if (Equals(obj, arr.GetValue(i))) return i;
            return -1;
        }

        //Magic for PDF file
        static public bool isPDF(string file) //return true if file is PDF file.
        {
            // The stream is opened outside the try, so a file that cannot be opened throws to the
            // caller, while read errors after that just give false. The marker may appear anywhere
            // in the first 256 characters, not only at offset 0.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try
            {
                char[] title = new char[256];
                int read = br.Read(title, 0, 256);
                string ptitle = new string(title, 0, read);
                if (ptitle.IndexOf("%PDF-") >= 0)
                    return true;
            }
            catch { }
            finally { br.Close(); }
            return false;
        }
        //Magic for PS file
        static public bool isPS(string file) //return true if file is PS file.
        {
            // This is the same scan as isPDF, looking for the PostScript marker instead.
            FileStream fs = new FileStream(file, System.IO.FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try
            {
                char[] title = new char[256];
                int read = br.Read(title, 0, 256);
                string ptitle = new string(title, 0, read);
                if (ptitle.IndexOf("%!PS-") >= 0)
                    return true;
            }
            catch { }
            finally { br.Close(); }
            return false;
        }
        static public bool isEPS(string file) //return true if file is EPS file.
        {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try
            {
                // ReadUInt32 reads little-endian, so the four bytes listed form this constant. A
                // file shorter than four bytes throws inside the try and gives false.
                uint partern = br.ReadUInt32();    //binary EPS header
                if (partern == 0xc6d3d0c5)//bytes c5 d0 d3 c6
                    return true;
            }
            catch { }
            finally { br.Close(); }
            return false;
        }
        static public bool isEPS2(string file) //return true if file is EPS file.
        {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try
            {
                char[] title = new char[256];
                int read = br.Read(title, 0, 256);
                string ptitle = new string(title, 0, read);
                // Both markers must appear within the first 256 characters. A plain PostScript
                // file without the EPSF tag fails here but can still pass isPS.
                if (ptitle.IndexOf("%!PS-Adobe-") >= 0 && ptitle.IndexOf("EPSF-") >= 0)
                    return true;
            }
            catch { }
            finally { br.Close(); }
            return false;
        }
        static public bool isTIFF(string file) //return true if file is TIFF file.
        {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try
            {
                // Only the first two bytes are checked, and both marks read the same in either
                // byte order.
                int partern = br.ReadUInt16();    //"II" or "MM" byte order mark
                if (partern == 0x4949 || partern == 0x4d4d)
                    return true;
            }
            catch { }
            finally { br.Close(); }
            return false;
        }
        
        
        //Scan folder to check if there are files in path
        protected void ScanFolder(string path, string moveto, HFElement e)
        {
            // count starts at 0 for each hot folder and is passed by reference through the
            // recursion, capping one pass at 100 moved files for the whole tree.
            int count = 0;
            ScanFolder1(path, moveto, moveto, e, ref count);
        }

        //Scan folder process code
        protected void ScanFolder1(string path, string moveto, string origin, HFElement e, ref int count)
        {
            // This records the destinations of files moved by the pattern and content rules; files
            // moved in the final step are not recorded.
            ArrayList moved_list = new ArrayList();
            //First check and move with extention files.
            string[] extArray = e.Pattern;
            foreach (string ext in extArray)
            {
				if(count>=100)
				{
					break;
				}
                // Files matching the pattern are moved first. Anything left over because of the
                // cap, or skipped as hidden or empty, stays in place for a later pass.
                string[] files = Directory.GetFiles(path, "*." + ext);
                if (files.Length == 0) continue;
                for (int j = 0; j < files.Length; ++j)
                {
                    if(count>=100)
					{
						break;
					}
                    string to_file = Path.Combine(moveto, Path.GetFileName(files[j]));
                    try
                    {
                        FileInfo info = new FileInfo(files[j]);
                        if ((info.Attributes & FileAttributes.Hidden) != 0 || info.Length == 0) //don't move hidden file or zero length file. It is temperal file in copying.
                        {
							continue;
                        }
                        if (File.Exists(files[j]))
                        {
                            // File.Move fails when the target exists, so an older file with the
                            // same name in Ready is deleted first; deleting a missing file does
                            // not throw.
                            File.Delete(to_file);
                            File.Move(files[j], to_file);
                            moved_list.Add(to_file);
                            count++;
                        }
                    }
                    catch
                    {
                        Debug.WriteLine(string.Format("1 fail to move {0} to {1}", files[j], to_file));
                    }
                }
            }

            // Subfolders are walked only when SubDir is exactly yes, in lower case.
            if (e.SubDir == "yes")
            {
                //Then check Sub directories.
                string[] dirArray = Directory.GetDirectories(path);
                foreach (string dir in dirArray)
                {
                    // The skip relies on exact string equality with the path built in OnTimer.
                    // That path matches the listed Ready entry when the hot folder path has no
                    // trailing separator.
                    if (dir != origin)
                    {
                        //set attribute first. -- for remove old file problem...
                        DirectoryInfo dirInfo = new DirectoryInfo(dir);
                        // Setting Attributes to 0 clears flags such as ReadOnly and Hidden on the
                        // folder before its contents are moved.
                        dirInfo.Attributes = 0;
                        //transfer dirName
                        int iDir = dir.LastIndexOf("\\", dir.Length - 1, dir.Length - 1);
                        string dirName = dir.Substring(iDir + 1, dir.Length - iDir - 1);
                        string moved_dir = moveto + "\\" + dirName;
                        Directory.CreateDirectory(moved_dir);
                        //recursive call this with all of these subfolder
                        ScanFolder1(dir, moved_dir, origin, e, ref count);
                    }
                }
            }            
            //Then check and move with no extention files.
            string[] extNullArray = Directory.GetFiles(path, "*.");
            // With the pattern *. Windows returns files whose names have no extension. Each one is
            // renamed with an extension taken from its content, tested in the order PDF, PS, EPS,
            // TIF; a file that matches none is moved unchanged by the next step.
            foreach (string extNull in extNullArray)
            {
                if(count>=100)
				{
					break;
				}
                //try to move ext with pdf
                string to_file = Path.Combine(moveto, Path.GetFileName(extNull));
                try
                {
                    if (ArrayInx("PDF", e.Pattern) >= 0)
                    {
                        if (isPDF(extNull))
                        {
                            to_file += ".PDF";
                            if (File.Exists(extNull))
                            {
                                File.Delete(to_file);
                                File.Move(extNull, to_file);
                                moved_list.Add(to_file);
                                count++;
                            }
                            // continue skips the later format checks once a file has been
                            // identified, even if the move did not happen.
                            continue;
                        }
                    }
                    if (ArrayInx("PS", e.Pattern) >= 0)
                    {
                        if (isPS(extNull))
                        {
                            to_file += ".PS";
                            if (File.Exists(extNull))
                            {
                                File.Delete(to_file);
                                File.Move(extNull, to_file);
                                moved_list.Add(to_file);
                                count++;
                            }
                            continue;
                        }
                    }
                    if (ArrayInx("EPS", e.Pattern) >= 0)
                    {
                        // Either the binary header or the text markers identify a file as EPS.
                        if (isEPS(extNull) || isEPS2(extNull))
                        {
                            to_file += ".EPS";
                            if (File.Exists(extNull))
                            {
                                File.Delete(to_file);
                                File.Move(extNull, to_file);
                                moved_list.Add(to_file);
                                count++;
                            }
                            continue;
                        }
                    }
                    if (ArrayInx("TIF", e.Pattern) >= 0)
                    {
                        if (isTIFF(extNull))
                        {
                            to_file += ".TIF";
                            if (File.Exists(extNull))
                            {
                                File.Delete(to_file);
                                File.Move(extNull, to_file);
                                moved_list.Add(to_file);
                                count++;
                            }
                            continue;
                        }
                    }
                }
                catch
                {
                    Debug.WriteLine(string.Format("2 fail to move {0} to {1}", extNull, to_file));
                }
            }

            //Then move all the strange file out.
            string[] allfiles = Directory.GetFiles(path);
            // Files whose extension is not in the pattern, compared ignoring case, are moved too,
            // but they count neither toward the cap nor the moved list. This step is skipped once
            // the cap is reached.
            if (allfiles.Length != 0 && count < 100)
            {
                for (int i = 0; i < allfiles.Length; i++)
                {
                    bool bmove = false;
                    string ext = Path.GetExtension(allfiles[i]);
                    foreach (string p in e.Pattern)
                    {
                        if (string.Compare(ext, "." + p, true) == 0)
                        {
                            bmove = true;
                            break;
                        }
                    }
                    if (bmove) continue;

                    //try to move
                    string to_file = Path.Combine(moveto, Path.GetFileName(allfiles[i]));
                    try
                    {
                        FileInfo info = new FileInfo(allfiles[i]);
                        if ((info.Attributes & FileAttributes.Hidden) != 0 || info.Length == 0) //don't move hidden file or zero length file. It is temperal file in copying.
                        {
                            continue;
                        }
                        File.Delete(to_file);
                        File.Move(allfiles[i], to_file);
                    }
                    catch { }
                }
            }

            // The top-level hot folder always contains Ready, so only emptied subfolders can reach
            // the delete. The three-second wait runs on the timer thread and delays the rest of
            // the pass.
            if (Directory.GetFileSystemEntries(path).Length == 0) //empty folder, but may be current folder contains sub folder, so waiting for a while to process.  
            {
                Thread.Sleep(3000);
            }            
            if (Directory.GetFileSystemEntries(path).Length == 0) //still empty folder
            {
                //finally remove the hotfolder
                Directory.Delete(path, true);
            }
            
            // Write access for the job is acquired, and released in a finally block, only when at
            // least one file was moved by the pattern or content rules.
            if (moved_list.Count == 0) return;

            JobService js = new JobService(e.JobID);
            js.AcquireService(JobSvc.TicketSvc.LockLevel.Write,-1);
            try
            {
            }
            finally
            {
                js.ReleaseService();
           }
        }


        /// <summary>
        /// Keys are folder paths and values are their HFElement settings; access is guarded by
        /// lock(this).
        /// </summary>
        protected Hashtable _map = new Hashtable(6);
        protected HFScanner()
        {
            // The timer is created disabled; AddFolder starts it.
            _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
        }
        public void Shutdown()
        {
            // This stops further passes, but a pass that is already running still re-arms the
            // timer when it ends.
            _timer.Change(Timeout.Infinite, 0);
        }
        static public HFScanner Instance()
        {
            return _instance;
        }

        public int Interval
        {
            get
            { 
                // HFInterval is read in seconds and returned in milliseconds. Any exception while
                // reading it gives Timeout.Infinite, which stops polling after the current pass.
                try { return SolvoVio.Instance.Config.GetInt32("HFInterval", 60) * 1000; }
                catch { return Timeout.Infinite; }
            }
        }
        public void AddFolder(string Folder, HFElement e)
        {
            lock (this)
            {
                // Only the first folder starts the timer, with no delay. Adding more folders, or
                // the same folder again, just sets its entry and waits for the scheduled pass.
                if (_map.Count == 0) _timer.Change(0, Timeout.Infinite);
                _map[Folder] = e;
            }
        }
        public void RemoveFolder(string Folder)
        {
            lock (this)
            {
                // Removal affects only later passes; a pass already under way works from its own
                // copy of the map and may still scan this folder.
                _map.Remove(Folder);
                
                //stop timer because there are no hotfolder to monitor
                if (_map.Count == 0) _timer.Change(Timeout.Infinite, 0);
            }
        }
        //Singleton
        protected static HFScanner _instance = new HFScanner();
    }
}
