/*
 * Pairs a held resource with the process host, so that releasing the computation's hold also
 * releases the hold taken on the host activity.
 */
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    public class ComputingHold2 : IComputingHold2, IResHold
    {
        private IResHold _res;
        private IResourceImp _imp;
        private IProcessHost2 _host;
        public ComputingHold2(IResHold res, IProcessHost2 host)
        {
            _host = host;
            _res = res;
            // The implementation is captured once here, so Instance keeps answering after Release
            // has cleared _res.
            _imp = res.Instance;
        }

        public IResHold Resource { get { return _res; } }
        public IProcessHost2 Host { get { return _host; } }
        public void Release()
        {
            _res.Release();
            _res = null;
            _host.Activity.ReleaseHold();
        }
        public IResource Hold { get { return _res.Hold; } }
        public IResourceImp Instance { get { return _imp; } }
    }
}
