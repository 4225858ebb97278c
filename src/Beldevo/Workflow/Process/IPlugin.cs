/*
 * Two plugin contracts. IPlugin with IPluginInit works against an IPlugSite, a process host that
 * can also register action sinks and removable plugins. IPlugin2 with IPluginInit2 works against
 * an IProcessHost2. Install places a plugin, and Initiate and Shutdown start and stop it;
 * AcquireInstall2 implements the second pair.
 */
namespace Beldevo.Workflow.Process
{
    public interface IPlugSite : IProcessHost
    {
        void RegisterActSink(IPlugin plugin);

        void RegisterRemovable(IPluginInit plugin);
    }

    public interface IPlugin : IPluginInit
    {
        void Initiate(IProcessHost host);

        void Shutdown(IProcessHost host);
    }

    public interface IPlugin2
    {
        void Initiate(IProcessHost2 host);

        void Shutdown(IProcessHost2 host);

    }

    public interface IPluginInit
    {
        void Install(IPlugSite site);

        void Uninstall(IPlugSite site);
    }

    public interface IPluginInit2
    {
        void Install(IProcessHost2 host);
    }
}
