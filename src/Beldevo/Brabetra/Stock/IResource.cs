using System;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源: 一行 Resources 表的包装, 由其类型的 IResResolver 生成
    /// </summary>
    public interface IResource
    {
        int ID { get; }

        ResType ResType { get; }

        Resource DBRow { get; }

        /// <summary>资源的最后更新(文件资源: 文件的修改时间)</summary>
        DateTime LastUpdate { get; }

        /// <summary>资源的版本(UpdateStamp)</summary>
        DateTime Version { get; }

        /// <summary>资源的详细信息(Tag)</summary>
        ResDetail CopyDetail();

        /// <summary>连锁删除本资源(在当前的 DBTrans 之中)</summary>
        void Delete();
    }
}
