using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Beldevo.RIP.Local
{
    /// <summary>
    /// 计算每个分色打点的 MD5(各行依次), 再交给原策略; 结果(SyncRoot)为 分色名 -> MD5
    /// </summary>
    public class CalcHashPolicy : IPageDotPolicy, ICollection
    {
        private readonly IPageDotPolicy _next;
        private readonly Hashtable _hash = new Hashtable();

        public CalcHashPolicy(IPageDotPolicy next)
        {
            _next = next;
        }

        private class HashSave : IRipDotSave
        {
            public string Color;
            public Hashtable Result;
            private MD5 _md5;
            private int _pitch;

            public int Init(ref DotInfo info)
            {
                _md5 = MD5.Create();
                _pitch = (int)((info.Width * info.BitPC + 7) / 8);
                return 0;
            }

            public unsafe int Write(byte* buf, uint cLine)
            {
                var rows = new byte[_pitch * cLine];
                Marshal.Copy((IntPtr)buf, rows, 0, rows.Length);
                _md5.TransformBlock(rows, 0, rows.Length, null, 0);
                return 0;
            }

            public int Close()
            {
                if (_md5 == null)
                    return 0;
                _md5.TransformFinalBlock(new byte[0], 0, 0);
                lock (Result)
                    Result[Color] = _md5.Hash;
                _md5 = null;
                return 0;
            }
        }

        #region IPageDotPolicy

        public void InitPage(ref PageBmpInfo info)
        {
            if (_next != null)
                _next.InitPage(ref info);
        }

        public void UninitPage(int pageNo)
        {
            if (_next != null)
                _next.UninitPage(pageNo);
        }

        public IRipDotSave CreatePane(string name)
        {
            IRipDotSave hash = new HashSave { Color = name, Result = _hash };
            IRipDotSave next = _next == null ? null : _next.CreatePane(name);
            return next == null ? hash : new DotBranch(hash, next);
        }

        #endregion

        #region ICollection

        public int Count
        {
            get { return _hash.Count; }
        }

        public object SyncRoot
        {
            get { return _hash; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public void CopyTo(Array array, int index)
        {
            _hash.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return _hash.GetEnumerator();
        }

        #endregion
    }
}
