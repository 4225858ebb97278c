/*
 * Contracts for a process host. IProcessHost exposes status, activity, a Broadcast signal,
 * lifecycle events, a plugin feature registry and Install and Uninstall. IProcessHost2 keeps
 * status, activity, Initiate and Shutdown, but offers a type-keyed Services collection and an
 * IEventHub signal in place of the plugin registry and Broadcast. IProcessHostInit marks hosts
 * with a separate initialization call.
 */
using System;
using Beldevo.Threading;

namespace Beldevo.Workflow.Process
{
    public interface IProcessHost
    {
        ProcessStatus Status { get; }

        bool IsActive { get; }

        bool IsBroken { get; set; }

        IActivity Activity { get; }

        Broadcast Signal { get; }

        void Initiate();

        void Shutdown();

        void Destroy();

        event EventHandler Starting;

        event EventHandler Started;

        event EventHandler Stopped;

        event EventHandler Stopping;

        IFeatures Plugins { get; }

        void Install(IPluginInit plugin);

        void Uninstall(IPluginInit plugin);
    }

    public interface IProcessHost2
    {
        ProcessStatus Status{get;}

        bool IsActive { get; }

        bool IsBroken { get; set; }

        IActivity Activity{get;}

        Collections.IKeyedPackager<Type, object> Services { get; }

        Collections.IEventHub Signal { get; }

        void Initiate();

        void Shutdown();
    }

    public interface IProcessHostInit
    {
        void InitializeHost();
    }

}
