/*
 * Stores each object as one file, named by the string form of its id, in the directory given to
 * the constructor. Fixed ids are their index as text, and new ids are fresh GUID strings.
 */
using System;
using System.IO;
using System.Collections;

namespace Beldevo.PlatformServices.Persist
{
    /// <summary>
    /// IPersistProvider that perists objects in file system
    /// </summary>
    public class FilePersist : IPersistProvider
    {
        private string _path;
        public string PathStore
        {
            get { return _path; }
        }

        public FilePersist(string path)
        {
            _path = path;
        }

        protected string FileName(object id)
        {
            // Ids are used verbatim as file names, so an id's text must be a valid file name under
            // PathStore.
            return Path.Combine(PathStore, id.ToString());
        }

        #region IPersistProvider Members


        public object FixedID(int index)
        {
            return index.ToString();
        }

        public object NextID()
        {
            return Guid.NewGuid().ToString();
        }

        public void Flush()
        {

        }

        public System.IO.Stream ObjectWriter(object id)
        {
            // File.Create creates or truncates the file; the caller owns the returned stream and
            // must dispose it.
            return File.Create(FileName(id));
        }

        public System.IO.Stream ObjectReader(object id)
        {
            // Throws FileNotFoundException when nothing was written under this id.
            return File.OpenRead(FileName(id));
        }

        public void Delete(ICollection dead)
        {
        }

        public object Snapshot()
        {
            return null;
        }

        public void Purge(object snapshot, ICollection alive)
        {
        }

        #endregion
    }

}
