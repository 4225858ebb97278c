/*
 * Registers, on each host Starting event, a proof-color filter that picks the destination image
 * path and reports or removes that file when processing ends. Param builds the path inside the
 * temp folder of the ProofC held by ProofColorHold, keeping the source file's name, and sets it as
 * param.DstImg. It also keeps the path in the context under the Filter type key. Finish reads the
 * path back: on result 0 it fires ProofColorDstFileArgs with it, and on any other result it asks
 * the host to delete the file.
 */
using System;
using System.IO;
using Beldevo.Color.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class ProofColorDstFileArgs : EventArgs
    {
        public string PathName { get; set; }

        /// <summary>
        /// The last path segment of PathName.
        /// </summary>
        public string FileName
        {
            get { return Path.GetFileName(PathName); }
        }
    }

    [Serializable]
    public class PIProofColorDst : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
                FilterChain.Chain<IProofColorFilter>(
                    host.Filters(),
                    new Filter()
                    );
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 24;
                }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref ProcessedFileInfo param)
            {
                ProofColorHold hold = ctx.Find<ProofColorHold>();
                string jobFolder = hold.ProofC.TempPath;
                string name = Path.GetFileName(param.SrcPath);
                Guid guid = ctx.Find<Guid>();
                name = string.Format("{0}", name);
                string fn = Path.Combine(jobFolder, name);
                // Finish reads the path back through this key and casts it, so Param must have run
                // first for the same context.
                ctx[typeof(Filter)] = fn;
                param.DstImg = fn;
                base.Param(item, ctx, ref param);
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                string fn = (string)ctx[typeof(Filter)];
                // Result 0 counts as success; any other value discards the output file.
                if( result == 0 )
                    ctx.Fire(new ProofColorDstFileArgs { PathName = fn });
                else
                    TryDelete(ctx.Find<ProofColorHold>(), fn);
                base.Finish(item, ctx, result);
            }

            /// <summary>
            /// Skips a null path and swallows any failure of the host's delete service, so Finish
            /// still reaches base.Finish.
            /// </summary>
            void TryDelete(ProofColorHold hold, string file)
            {
                if( file == null ) return;
                try {
                    hold.CLRHost.HostSvc<bool>("DeleteFile", file);
                }
                catch {
                }
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                base.Broken(item, ctx, exp);
            }
        }
    }
}
