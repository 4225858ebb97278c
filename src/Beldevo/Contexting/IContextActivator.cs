#region Using directives

using System.Runtime.Remoting.Activation;

#endregion

namespace Beldevo.Contexting
{
    // 实现者就可以加入激活过程.
    public interface IContextActivator
    {
        // 是指除了默认的服务外,实现者应该协助安装上下文构造。而在更早的时候,初始的
        // 程序会安装最基本的服务.
        void InstallService(ServicePool pool);

        // 非空激活的过程中, 该方法会被调用.
        void Activate(IConstructionCallMessage call, ServicePool pool);
    }
}
