using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 点文件目录的定义: 主机的工艺取本 JTP 的作业点文件目录(装入 WrapDotParam)
    /// </summary>
    [Serializable]
    public class PIDotPathDef : IPluginInit
    {
        public void Install(IPlugSite site)
        {
            FilterChain.InstallFilter<IWrapInputV, WrapDotParam>(site);
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }
}
