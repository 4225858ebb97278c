using System;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 服务器扩展的标记(ElecrocExtension 的另一名称): ExtPoint.LoadPlugins 同样运行其 ExtMain
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class BrabetraExtensionAttribute : ElecrocExtensionAttribute
    {
    }
}
