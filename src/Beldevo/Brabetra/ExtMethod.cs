using System;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 扩展的入口方法: ExtPoint.LoadPlugins 调用的静态方法 ExtMain(hub)
    /// </summary>
    public enum ExtMethod
    {
        ExtMain
    }

    public partial class ElecrocExtensionAttribute
    {
        public ElecrocExtensionAttribute()
        {
        }

        public ElecrocExtensionAttribute(ExtMethod method)
        {
            Method = method;
        }

        public ExtMethod Method { get; private set; }
    }
}
