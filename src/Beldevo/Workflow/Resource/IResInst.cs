/*
 * Describes a resource instance: its resource, name, host string, type and description, with Load
 * returning success and Unload. IResInstIA adds a settable idle time. IResShared exposes a shared
 * resource whose Register takes a callback that receives an IResHold.
 */
using System;

namespace Beldevo.Workflow.Resource
{
    public interface IResInst
    {
        IResource Resource
        {
            get;
        }

        string Name
        {
            get;
            set;
        }

        string Host
        {
            get;
            set;
        }
        
        string ResType
        {
            get;
        }

        string Description
        {
            get;
            set;
        }

        bool Load();

        void Unload();
    }

    public interface IResInstIA : IResInst
    {
        TimeSpan IdleTime { get; set; }
    }

    public interface IResShared
    {
        IResourceImp Instance { get; }

        IResource Resource { get; }

        void Register(Action<IResHold> call);
    }
}
