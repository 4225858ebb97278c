using System;
using System.Collections.Generic;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 一次连锁删除的公共部分: 每个对象只删一次, 登记的动作在数据行删除之后执行
    /// </summary>
    internal abstract class DeleteContext<T> : IDeleteContext<T> where T : class
    {
        protected readonly ElecrocDataContext _data;
        private readonly HashSet<T> _deleted = new HashSet<T>();
        private readonly List<Action> _after = new List<Action>();

        protected DeleteContext(ElecrocDataContext data)
        {
            _data = data;
        }

        /// <summary>当前 DBTrans 的数据; 删除须在其中进行</summary>
        public static ElecrocDataContext UnitData()
        {
            var data = DBContext.CurData;
            if (data == null)
            {
                throw new InvalidOperationException("DeleteRow needs a DBTrans unit of work");
            }
            return data;
        }

        public bool Contains(T obj)
        {
            return _deleted.Contains(obj);
        }

        public void Delete(T obj)
        {
            if (obj == null || !_deleted.Add(obj))
            {
                return;
            }
            DeleteOnce(obj);
        }

        protected abstract void DeleteOnce(T obj);

        public abstract void DeleteFile(string path);

        public void RegisterFlawAware(Action action)
        {
            _after.Add(action);
        }

        public void RegisterDefered(Action action)
        {
            _after.Add(action);
        }

        /// <summary>
        /// 执行登记的动作, 失败的不影响其他的
        /// </summary>
        public void Finish()
        {
            foreach (var action in _after)
            {
                try
                {
                    action();
                }
                catch (Exception)
                {
                }
            }
            _after.Clear();
        }
    }
}
