using System;
using System.IO;
using Beldevo;
using Beldevo.Ghost.Persist;
using Beldevo.PlatformServices;
using Beldevo.PlatformServices.Persist;
using Beldevo.Workflow.Process;
using Xunit;

namespace Brabetra.Tests
{
    public class PersistTests
    {
        private static T InPlatform<T>(PersistMan man, Func<T> call)
        {
            var platform = new Platform();
            platform.InitPersistMan(man);
            object entry = platform.Enter();
            try
            {
                return call();
            }
            finally
            {
                platform.Leave(entry);
            }
        }

        [Fact]
        public void CloakedObjectSavedToFilesIsLoadedByANewPersistManWithItsState()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);

            var saving = new PersistMan(new FilePersist(dir));
            object id = InPlatform(saving, () =>
            {
                IWorkflow flow = FlowTreeAct.WrapSave(new FlowTree());
                flow.Add(null, "normalize");
                flow.Add(null, "rip");
                flow.Chain(0, 1);
                return ((IPersistable)flow).Persist.PersistID;
            });
            Assert.True(saving.WaitSaved(5000));

            var loading = new PersistMan(new FilePersist(dir));
            IWorkflow loaded = InPlatform(loading, () =>
                (IWorkflow)loading.LoadObject(id, new PersistSkin(id, typeof(FlowTreeAct))));

            Assert.Equal(new[] { 0, 1 }, loaded.Nodes);
            Assert.Equal(new[] { 1 }, loaded.Downstream(0));
            Assert.Equal("rip", loaded[1].Param);
        }
    }
}
