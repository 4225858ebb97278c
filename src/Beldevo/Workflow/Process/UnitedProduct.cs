/*
 * Merges the documents of several divided parts, in part order, into one united adapter. The start
 * of part 0 creates that adapter and begins watching the input work item. Items that the current
 * part reports in sequence are appended one at a time, and when that part ends AppendDoc copies
 * whatever later parts already hold, moving past each part that has completed. When the input
 * completes, CompleteBuild appends what remains and completes the united adapter. Shared state is
 * _partInx, the part now being copied, and _partNum, how many of its items are already in _doc.
 */
using System;
using Beldevo.Workflow.Document;
using Beldevo.PlatformServices.Persist;
using Beldevo.Ghost;
using Beldevo.PlatformServices;
using Beldevo.Contexting;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// 用于集合多个分离产品为一个总产品
    /// </summary>
    [Serializable]
    public abstract class UnitedProduct : Platformed<IUnitedProduct>, IUnitedProduct, ILoadNotify<IWorkItem>
    {
        private IExecItem _input;
        /// <summary>
        /// Index of the part currently being merged; earlier parts are fully copied.
        /// </summary>
        private int _partInx;
        /// <summary>
        /// Count of the current part's items already in _doc; the copy of that part resumes from
        /// here.
        /// </summary>
        private int _partNum;
        /// <summary>
        /// Null until part 0 starts.
        /// </summary>
        private IDocAdapter2 _doc;

        [BornSave]
        public UnitedProduct(IWorkItem input)
        {
            _input = (IExecItem)input;
        }

        public IExecItem Input
        {
            get { return _input; }
        }

        public IDocAdapter2 Product
        {
            get { return _doc; }
        }

        public IDocAdapter UnitedAdapter
        {
            get { return Product; }
        }

        [WatchUpdate]
        public void PartStart(int inx, IDocAdapter doc)
        {
            // Only part 0 creates the united adapter, giving it the name of that part's document.
            if (inx == 0)
            {
                _doc = DefaultDocAdapter.Activate(doc.DocumentName);
                Update();
                WatchLoad<IWorkItem>.Watch(_input, This);
                _input.StatusChanged += InputStatus;
            }
        }

        private void InputStatus(IWorkItem item, ItemStatusChangedArgs e)
        {
            // Only completion of the input matters; other status changes are ignored.
            if (!WorkItem.IsCompleted(e.Changed))
                return;
            Proxy.EventProxy<ItemStatusChangedArgs>((sender, args) =>
                {
                    CompleteBuild();
                }, item, e);
        }

        protected abstract IDocAdapter PartDoc(int inx);

        /// <summary>
        /// 部分项的项数据已绪，记录
        /// </summary>
        /// <param name="inx">部分节点的索引</param>
        /// <param name="docItem">节点全备项目</param>
        /// <param name="itemInx">项目索引</param>
        [WatchUpdate]
        public void ItemReady(int inx, IDocItem docItem, int itemInx)
        {
            lock (this)
            {
                // Items from other parts are ignored here and are copied later by AppendDoc from
                // PartDoc.
                if (inx != _partInx)
                    return;
                // Only the next expected item is accepted: with _partNum at 2, item 3 is dropped
                // and item 2 is appended, raising _partNum to 3.
                if (itemInx != _partNum)
                    return;
                _partNum++;
            }
            Update();
            _doc.Ready(_doc.Count, docItem);
        }

        /// <summary>
        /// 部分产品完成，记录
        /// </summary>
        /// <param name="inx">部分节点的索引</param>
        /// <param name="doc">节点全备项目</param>
        [WatchUpdate]
        public void PartReady(int inx, IDocAdapter doc)
        {
            lock (this)
            {
                // PartReady for a part other than the current one is ignored; that part is copied
                // by AppendDoc once the earlier parts are done.
                if (inx != _partInx)
                    return;
                _partInx++;
                _partNum = 0;
            }
            AppendDoc();

        }
        protected virtual void OnBuilt() { }

        private void CompleteBuild()
        {
            // Without a united adapter, only OnBuilt runs and the watch is dropped.
            if (_doc != null)
            {
                // Items not yet copied are appended before completion, so the completed adapter
                // includes them.
                AppendDoc();
                _doc.Complete();
            }
            OnBuilt();
            WatchLoad<IWorkItem>.Ignore(Input, This);
        }

        /// <summary>
        /// Copies a part's items from _partNum on, placing item i at start + i, where start is the
        /// united index of the part's item 0. Example: with _doc.Count at 10 and _partNum at 3,
        /// start is 7, and a 5-item part has items 3 and 4 copied to 10 and 11; the method returns
        /// 5. ReadyNoFire raises no event, so AppendDoc raises one for the whole block.
        /// </summary>
        private int Append(IDocAdapter doc)
        {
            int cc = doc.Count;
            int start = _doc.Count - _partNum;
            for (int i = _partNum; i < cc; i++)
                _doc.ReadyNoFire(start + i, doc[i]);
            return cc;
        }

        /// <summary>
        /// 增补产物集合
        /// </summary>
        private void AppendDoc()
        {
            // Counting from here lets a single FireReady announce every item appended by this
            // call.
            int start = _doc.Count;
            IDocAdapter cur;
            int no;
            lock (this)
            {
                while (true)
                {
                    cur = PartDoc(_partInx);
                    if (cur == null)
                        break;

                    // A completed part is copied in full and the loop moves to the next part with
                    // _partNum reset. An incomplete part is copied as far as it goes, with
                    // _partNum set to its count, and the loop stops. Example: _doc holds 1 item,
                    // part 0 is complete with 4 items and part 1 is open with 2; this adds items 1
                    // to 3, then 4 and 5, leaving _partNum at 2 and no at 5.
                    if (cur.Completed)
                    {
                        Append(cur);
                        _partInx++;
                        _partNum = 0;
                        continue;
                    }
                    else
                    {
                        _partNum = Append(cur);
                    }
                    break;
                }
                no = _doc.Count - start;
            }
            if (no > 0)
            {
                Update();
                _doc.FireReady(start, no);
            }
        }

        [WatchUpdate]
        public void Loaded(IWorkItem source)
        {
            // After a reload the status handler is reattached, and an input that completed in the
            // meantime is finished here.
            _input.StatusChanged += InputStatus;
            if (WorkItem.IsCompleted(_input))
            {
                CompleteBuild();
            }
        }
    }
}
