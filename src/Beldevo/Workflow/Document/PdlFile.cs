/*
 * Represents a file by its path as a document item that is its own product and data. Its Stamp is
 * the file's last write time, read at construction. Equality and hashing use the path alone, so
 * two instances for the same path are equal even when their stamps differ. Latest re-reads the
 * time by building a fresh instance, and NewVersion is not supported.
 */
using System;
using System.IO;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Document
{
    [Serializable]
    public class PdlFile : IDocItem2
    {
        private string _pathName;

        private DateTime _modify;

        public PdlFile(string pathName)
        {
            _pathName = pathName;

            // A null or empty path, or any exception while reading the time, leaves the stamp at
            // DateTime.MaxValue. A missing file does not reach the catch, because the framework
            // returns a fixed placeholder time for it instead of throwing.
            try
            {
                if (string.IsNullOrEmpty(pathName))
                {
                    _modify = DateTime.MaxValue;
                }
                else
                {
                    _modify = File.GetLastWriteTime(pathName);
                }
            }
            catch
            {
                _modify = DateTime.MaxValue;
            }
        }

        public static PdlFile Create(string pathName)
        {
            return new PdlFile(pathName);
        }

        public override bool Equals(object obj)
        {
            if (obj is PdlFile)
            {
                PdlFile pf = (PdlFile)obj;

                return pf.PathName == PathName;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _pathName == null ? 0 : _pathName.GetHashCode();
        }

        public string PathName
        {
            get { return _pathName; }
        }

        public string FileName
        {
            get { return Path.GetFileName(PathName); }
        }

        #region IDocItem 成员

        public Type ItemType
        {
            get { return typeof(PdlFile); }
        }

        public object ItemData
        {
            get { return this; }
        }

        public IDocItem Product
        {
            get { return this; }
        }

        public IProperties Tags
        {
            get { return null; }
        }

        public bool Invalid
        {
            get { return false; }
        }

        public bool Outdated
        {
            get { return false; }
        }

        public void Destroy()
        { }

        public IDocItem Latest()
        {
            return Create(PathName);
        }

        #endregion

        #region IDocItem2 成员

        public object Stamp
        {
            get { return _modify; }
        }

        /// <summary>
        /// Compares against the stamp this instance took when it was built, not against the file's
        /// current time; a null stamp throws NullReferenceException.
        /// </summary>
        public bool IsOutdated(object stamp)
        {
            return !stamp.Equals(Stamp);
        }

        public IDocItem2 NewVersion(object data)
        {
            throw new NotSupportedException("Unexpected");
        }

        #endregion
    }
}
