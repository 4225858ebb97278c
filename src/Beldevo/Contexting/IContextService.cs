/*
 * Declares a service tied to a host and a settable pool, with callbacks that receive the Type it
 * is installed or uninstalled under.
 */
#region Using directives

using System;

#endregion

namespace Beldevo.Contexting
{
    // 设定服务者ContextService存在的前提,通常是必须由服务的提供者提供服务.
    // 服务的作用范围亦是由服务的提供者来定义.
    public interface IContextService
    {
        // 从外部明确设置服务池:很多情况下是安装自己.
        ServicePool Pool { get; set; }

        // 通过提供者宿主获得服务, ServicePool 应该由宿主来管理.
        object Host { get; }

        void Installed(Type svcType);
        void Uninstalled(Type svcType);
    }
}
