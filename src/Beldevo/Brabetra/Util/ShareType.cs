using System;

namespace Beldevo.Brabetra.Util
{
    /// <summary>  
    /// 描述共享类型  
    /// </summary>  
    [Flags]
    public enum ShareType
    {
        /// <summary>  
        /// 磁盘驱动器  
        /// </summary>  
        Disk = 0x0,

        /// <summary>  
        /// 打印队列  
        /// </summary>  
        Printer = 0x1,

        /// <summary>  
        /// 通讯设备  
        /// </summary>  
        Device = 0x2,

        /// <summary>  
        /// 进程间通信  
        /// </summary>  
        IPC = 0x3,

        /// <summary>  
        /// 特殊共享  
        /// </summary>  
        Special = -2147483648


    }
}
