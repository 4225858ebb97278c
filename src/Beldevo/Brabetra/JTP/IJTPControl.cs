using System;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// 启动/停止JTP（由服务器扩展 JTPControl 注册），返回服务器的结果码，0为成功
    /// </summary>
    public interface IJTPControl
    {
        int StartJTP(int jtpID);

        int StopJTP(int jtpID);
    }
}
