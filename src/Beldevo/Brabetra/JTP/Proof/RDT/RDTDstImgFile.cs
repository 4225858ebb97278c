/*
 * Sends each RDT colour work's output to a temporary uncompressed TIFF, then reports or removes
 * that file when the work ends. The plugin chains a Filter at host start. Param picks the
 * temporary path, keeps it in the context under the filter's type, and sets a TiffSave COM object
 * as the destination. On success Finish fires RDTDstFileArgs, which the merge filter listens for;
 * on failure Finish deletes the file, and so does Broken.
 */
namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    using Beldevo.Color;
    using Beldevo.Collections;
    using Beldevo.Brabetra.JTP.Screen;
    using Beldevo.Interop;
    using Beldevo.RIP.Local;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.RDT;
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    [Serializable]
    public class RDTDstFileArgs : EventArgs
    {
        public string PathName { get; set; }
        public string FileName { get { return Path.GetFileName(PathName); } }
    }
    [Serializable]
    public class PIDstImage : IPlugin, IPluginInit
    {
        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = host.Filters();
                FilterChain.Chain(filters, new Filter());
            };
        }

        public void Shutdown(IProcessHost host)
        {

        }
        #endregion

        #region IPluginInit 成员

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {

        }
        #endregion
        #region RIPFilter
        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get
                {
                    // 目前定义需要场景为（24-指定压缩参数,32-设置DPI[镜像参数])
                    return 24;
                }
            }
            public override void Param(IWorkItem item, ContextDict ctx, ref RDTItem param)
            {
                ITiffPage origin = ExecHelper.FindDocData<ITiffPage>(item);
                string color = DivideHelper.IndexOf<string>(item);
                RDTHold rdt = ctx.Find<RDTHold>();

                String root = rdt.RDT.TempPath;
                // The name joins the context's Guid with the file name of this colour's source
                // plate. For example, plate "C:\in\p1_K.tif" and Guid g give "g.p1_K.tif.tif"
                // inside the RDT temp folder.
                String pathName = Path.GetFileName(origin[color].PathName);

                var ripGuid = ctx.Find<Guid>();
                pathName = string.Format("{0}.{1}.tif", ripGuid, pathName);
                pathName = Path.Combine(root, pathName);
                // Finish and Broken read the path back from this key, so Param must have run
                // before them.
                ctx[typeof(Filter)] = pathName;

                ITiffSave tif = COMActivator.HostCOM<TiffSaveClass>(rdt.COMHost);
                tif.PathName = pathName;
                tif.BigEndian = 0;
                tif.Compress = CompressMode.UnCompressed;
                param.DstImg = tif;
                base.Param(item, ctx, ref param);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                var pathfile = (string)ctx[typeof(Filter)];
                // Result 0 counts as success; any other result deletes the file instead of
                // announcing it.
                if(result == 0) {
                    ctx.Fire(new RDTDstFileArgs() { PathName = pathfile });
                } else {
                    TryDelete(ctx.Find<RDTHold>(), pathfile);
                }
                base.Finish(item, ctx, result);
            }
            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                var pathfile = (string)ctx[typeof(Filter)];
                TryDelete(ctx.Find<RDTHold>(), pathfile);
                base.Broken(item, ctx, exp);
            }
            void TryDelete(RDTHold hold, String file)
            {
                // A null path is skipped and delete errors are swallowed, so TryDelete itself does
                // not throw.
                if (file == null) return;
                try
                {
                    hold.CLRHost.HostSvc<bool>("DeleteFile", file);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
