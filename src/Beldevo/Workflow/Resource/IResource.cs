/*
 * A competed resource: Available and Hold report its state, Register and Unregister add or remove
 * acquirers, and Poll asks it to check again. IResource2 adds OnIdle and OnOccupied events.
 */
using System;

namespace Beldevo.Workflow.Resource
{
    public interface IResource
    {
        IResourceImp Instance
        {
            get;
        }

        bool Available
        {
            get;
        }

        bool Hold
        {
            get;
        }

        void Poll();

        void Register(IAcquire hold);

        void Unregister(IAcquire hold);
    }

    public interface IResource2 : IResource
    {
        event Action<IResource> OnIdle;

        event Action<IResource> OnOccupied;
    }
}
