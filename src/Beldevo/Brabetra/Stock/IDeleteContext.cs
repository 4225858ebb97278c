using System;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 一次连锁删除
    /// </summary>
    public interface IDeleteContext<T>
    {
        /// <summary>连锁删除 obj(每个对象只删一次)</summary>
        void Delete(T obj);

        /// <summary>删除文件, 失败不报错</summary>
        void DeleteFile(string path);

        /// <summary>数据行删除之后执行, 失败不报错</summary>
        void RegisterFlawAware(Action action);

        /// <summary>数据行删除之后执行, 失败不报错(同 RegisterFlawAware, 023 的名称)</summary>
        void RegisterDefered(Action action);
    }
}
