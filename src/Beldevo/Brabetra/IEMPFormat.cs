using System;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 点文件是否使用EMP格式（由 DongleInfoFetcher 按加密狗语言注册）
    /// </summary>
    public interface IEMPFormat
    {
        bool UseEMP { get; set; }
    }
}
