/*
 * Keeps decoded VerifyInfo records per page. The outer dictionary is keyed by page number, and
 * each inner dictionary numbers that page's records from 1 in the order they were added.
 * InfoFromPDF fills it by calling AddInfo once per tag it finds, and the getters then look records
 * up by page and by that running number. A missing page or number gives null, except in
 * GetRIPDict, which returns a new RipDict built from null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// DotVerify 中所有页面的info存储在此类中，可以通过指定页号函数获取该页所有的info
    /// </summary>
    public class InfoStore
    {
        /// <summary>
        /// 保存所有页的Info信息，key为页码(从1开始)，value为该页对应的Info信息
        /// </summary>
        protected Dictionary<int, Dictionary<int, VerifyInfo>> _Infos;

        public InfoStore()
        {
            this._Infos = new Dictionary<int, Dictionary<int, VerifyInfo>>();
        }
        /// <summary>
        /// 获取所有页的Info信息
        /// </summary>
        /// <returns>所有页的Info信息</returns>
        public Dictionary<int, Dictionary<int, VerifyInfo>> GetAllInfos()
        {
            return this._Infos;
        }
        /// <summary>
        /// 添加该页的Info信息
        /// </summary>
        /// <param name="nPageNo">页码</param>
        /// <param name="Info">对应的Info信息</param>
        public void AddInfo(int nPageNo, VerifyInfo Info)
        {
            lock (this._Infos)
            {
                if (!this._Infos.ContainsKey(nPageNo))
                {
                    this._Infos[nPageNo] = new Dictionary<int, VerifyInfo>();
                }
                // The next number is the current count plus one, so the first record on page 3
                // gets 1 and the second gets 2.
                int num = this._Infos[nPageNo].Count + 1;
                this._Infos[nPageNo].Add(num, Info);
            }
        }
        /// <summary>
        /// 获取指定页码和指定index的版的拼页色版MD5值
        /// </summary>
        /// <param name="nPageNo">指定页码</param>
        /// <param name="Index">验证点次配置绘制时对应的版的index</param>
        /// <returns>拼页色版MD5值</returns>
        public Dictionary<string, string> GetColorsMD5(int nPageNo, int index)
        {
            if (this._Infos.ContainsKey(nPageNo)
                && this._Infos[nPageNo].ContainsKey(index))
            {
                return this._Infos[nPageNo][index].GetColorMD5s();
            }
            return null;
        }
       /// <summary>
       /// get all (num,info) of pageno
       /// </summary>
       /// <param name="nPageNo"></param>
       /// <returns></returns>
        public Dictionary<int, VerifyInfo> GetPageInfo(int nPageNo)
        {
            if (this._Infos.ContainsKey(nPageNo))
            {
                return this._Infos[nPageNo];
            }
            return null;
        }
        /// <summary>
        /// get info.Ripdict of pageno and version.index
        /// </summary>
        /// <param name="nPageNo"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Workflow.Process.RIP.Ticket.RipDict GetRIPDict(int nPageNo, int index)
        {
            // Unlike the other getters, this never returns null. When the page or index is absent,
            // the caller receives a RipDict constructed with null.
            if (_Infos.ContainsKey(nPageNo) && _Infos[nPageNo].ContainsKey(index))
                return _Infos[nPageNo][index].RipParam;
            else
                return new Workflow.Process.RIP.Ticket.RipDict(null);
        }
        /// <summary>
        /// 获取所有包含加密标签的页码
        /// </summary>
        /// <returns>page list</returns>
        public List<int> GetAllPageNum()
        {
            // Page numbers come back in the dictionary's enumeration order, which is not
            // guaranteed to be sorted.
            return this._Infos.Select((pair) => pair.Key).ToList<int>();
        }
        /// <summary>
        /// delete a page
        /// </summary>
        /// <param name="nPageNo"></param>
        public void DeletPage(int nPageNo)
        {
            // Removing a page that is not present does nothing.
            if (this._Infos.ContainsKey(nPageNo))
            {
                this._Infos.Remove(nPageNo);
            }
        }
    }
}
