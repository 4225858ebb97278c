using System;
using System.Collections.Generic;
using System.Threading;
using Beldevo;
using Beldevo.PlatformServices;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Xunit;

namespace Brabetra.Tests
{
    // A process host set up as the JTPs set theirs up: ProcessingExAct + ResourceBasedV,
    // a thread resource in the cluster, an input filter and an IComputing plug-in.
    public class EngineTests : IDisposable
    {
        private readonly object _entry;
        private readonly IProcessing2 _host;
        public readonly List<IWorkItem> Ran = new List<IWorkItem>();

        public EngineTests()
        {
            var platform = new Platform();
            platform.InitPersistMan(new FakePersist());
            _entry = platform.Enter();

            _host = ProcessingExAct.Activate();
            Processing.ResourceBasedV(_host);
            _host.Install(new Computing(this));
            FilterChain.InstallFilter<IWrapInputV>(_host, new EnqueueWork());
            PluginHelper.Request<IResCluster>(_host).Add(new ThreadRes());
            _host.Initiate();
        }

        public void Dispose()
        {
            _host.Shutdown();
            Platform.Host.Leave(_entry);
        }

        [Serializable]
        private class EnqueueWork : WrapInputV
        {
            public override int Ordinal { get { return 0; } }

            public override bool Wrap(object input, IEnqueue call)
            {
                var item = input as IWorkItem;
                if (item == null) return false;
                call.Enqueue(item);
                return true;
            }
        }

        private class Computing : IComputing, IPluginInit
        {
            private readonly EngineTests _test;
            public Computing(EngineTests test) { _test = test; }

            public void Install(IPlugSite site) { site.Plugins.Feature(typeof(IComputing), this); }
            public void Uninstall(IPlugSite site) { }

            public void Start(IResHold res, IWorkItem item)
            {
                lock (_test.Ran) _test.Ran.Add(item);
                res.Release();
                if (!"hold".Equals(item.Origin))
                    item.Complete(ItemStatus.Complete);
            }
        }

        private static void WaitCompleted(IWorkItem item)
        {
            for (int i = 0; i < 200 && !item.IsCompleted(); i++)
                Thread.Sleep(25);
        }

        [Fact]
        public void WorkItemRunsOnTheResourceAndCompletes()
        {
            var item = new WorkItemV("page.pdf");
            _host.Process(item);
            WaitCompleted(item);

            Assert.Equal(ItemStatus.Complete, item.Status & ItemStatus.CompleteMask);
            Assert.Contains(item, Ran);
            var e = Assert.Throws<Exception>(() => _host.Process("not a work item"));
            Assert.Equal("unrecognized input", e.Message);
        }

        [Fact]
        public void DividedItemCompletesWhenItsChildrenHave()
        {
            var parent = new WorkItemV("job");
            var children = new List<IDividedWorkItem>
            {
                DividedWorkV.Activate(parent, 1, "page 1"),
                DividedWorkV.Activate(parent, 2, "page 2"),
            };
            new DividedInputListV(parent, children).StartDivide(_host);
            WaitCompleted(parent);

            Assert.True(parent.IsCompleted());
            Assert.All(children, c => Assert.Contains(c, Ran));
        }

        [Fact]
        public void AbortingTheParentAbortsItsChildren()
        {
            var parent = new WorkItemV("job");
            var child = DividedWorkV.Activate(parent, 1, "hold");
            new DividedInputListV(parent, new List<IDividedWorkItem> { child }).StartDivide(_host);
            for (int i = 0; i < 200 && !child.IsRunning(); i++)
                Thread.Sleep(25);

            parent.Abort();

            Assert.True(child.IsAbort());
        }

        [Fact]
        public void ExecutionStepRunsItsItemOnTheSlaveAndCompletes()
        {
            IWorkflow flow = FlowTreeAct.Activate();
            IExecution exec = ExecutionAct.Activate(flow);
            int node = flow.Add(_host, null);
            var done = new ManualResetEvent(false);

            IExecItem item = exec[node].Submit("input");
            exec.OnComplete(o => done.Set());

            Assert.True(done.WaitOne(5000));
            Assert.Contains(item, Ran);
            Assert.Same(exec[node], item.Step);
        }
    }
}
