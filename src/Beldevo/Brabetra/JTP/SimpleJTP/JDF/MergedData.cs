/*
 * Holds the description of one merged PDF output. Depending on the merge mode it holds pages,
 * faces or signatures, plus the result surface indexes and the destination path. Every accessor
 * and Add method locks the instance, so producers can fill it while other threads read it. Getters
 * return array snapshots, and setters replace the backing list with a new list built from the
 * given array. It also serves as document data whose validity ends when Destroy is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Document;
using Beldevo.Workflow;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    [Serializable]
    public class MergedData : IMerge, IDocData
    {
        //拼大版文件

        List<MergePage> _pages = new List<MergePage>(); //此大版面在每个面的页面（可能被多次使用）

        List<MergeFace> _faces = new List<MergeFace>(); //此大版面在每个面（可能被多次使用）

        List<MergeSig> _sigs = new List<MergeSig>(); //此大版面在每个贴（可能被多次使用）

        List<int> _index = new List<int>();//此大版面的结果文件(Surface)对应的序号

        string _dst; //目标PDF
        /// <summary>
        /// Reading Pages returns a copy. Changing that array does not change the stored list, so
        /// use AddPage or the setter to change it.
        /// </summary>
        public MergePage[] Pages { get { lock (this) return _pages.ToArray(); } [Updating]  set { lock(this) _pages = new List<MergePage>(value); } }
        public MergeFace[] Faces { get { lock (this) return _faces.ToArray(); } [Updating]  set { lock(this) _faces = new List<MergeFace>(value); } }
        public MergeSig[] Sigs { get { lock (this) return _sigs.ToArray(); } [Updating] set { lock (this) _sigs = new List<MergeSig>(value); } }
        public int[] ResIndex { get { lock (this) return _index.ToArray(); } [Updating]   set { lock(this) _index = new List<int>(value); } }
         int _dstNum;

        public string DestPathName { get { lock (this) return _dst; } [Updating]  set { lock(this) _dst = value; } }
        public int DestPDFDocNumber { get { lock (this) return _dstNum; } [Updating]  set { lock(this) _dstNum = value; } }
        int _nMergeType = 0;
        /// <summary>
        /// The parser sets 0 for page merging, 1 for size-split signature merging, 2 for one output
        /// per signature and 3 for one output per surface.
        /// </summary>
        public int nMergeType { get { lock (this) return _nMergeType; } [Updating] set { lock (this) _nMergeType = value; } }


        public void AddPage(MergePage page)
        {
            lock (this)
            {
                _pages.Add(page);
            }
        }
        public void AddFace(MergeFace face)
        {
            lock (this)
            {
                _faces.Add(face);
            }
        }
        public void AddSig(MergeSig sig)
        {
            lock (this)
            {
                _sigs.Add(sig);
            }
        }
        public void AddRes(int Res)
        {
            lock (this)
            {
                _index.Add(Res);
            }
        }
        #region IDocData Members

        Type IDocData.DataType
        {
            get { return typeof(IMerge); }
        }
        bool IDocData.Outdated { get { return false; } }

        /// <summary>
        /// _date starts at the construction time. Destroy sets it to MinValue, which is the only
        /// thing that marks this data as invalid.
        /// </summary>
        bool IDocData.Invalid { get { lock (this) return _date == DateTime.MinValue; } }

        object IDocData.Stamp { get { lock (this) return _date; } }

        void IDocData.Destroy()
        {
            lock (this)
            {
                _date = DateTime.MinValue;
            }
        }

        DateTime _date = DateTime.Now;

        #endregion

        /// <summary>
        /// Index 0 keeps the destination path unchanged. Other indexes drop the last four
        /// characters, which are expected to be a ".pdf" extension, and append the index padded to
        /// at least two digits. For example, "out\job.pdf" with index 3 gives "out\job_03.pdf".
        /// </summary>
        public string GetChildDestPathName(int index)
        {
            if (index == 0)
                return DestPathName;
            else
                return string.Format("{0}_{1:d2}.pdf", DestPathName.Substring(0, (DestPathName.Length - 4)), index);
        }
    }
}
