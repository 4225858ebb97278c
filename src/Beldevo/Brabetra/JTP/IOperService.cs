using System;
using System.Xml;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// 提交/中止工艺（由服务器扩展 OperService 注册）
    /// </summary>
    public interface IOperService
    {
        /// <summary>
        /// 提交作业的工艺JDF，返回工艺(Process)ID
        /// </summary>
        int Submit(int jobID, XmlElement jdf, int Priority, string Comment);

        int AbortProcess(int ProcID);
    }
}
