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
    }
}
