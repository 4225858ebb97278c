/*
 * Splits a multi-colour TIFF page into one RDT work per colour, then merges the per-colour results
 * back into one page. Divide creates an avatar work item whose children each carry one colour and
 * a shared ColorSync. FilterMergeTiff8, chained in at host start, feeds each finished colour page
 * into that ColorSync, which keeps the first page as the merged page and adds later ones as
 * plates. When the avatar completes, the merged page is either published as a product or has its
 * entries deleted.
 */
namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    using Beldevo.Interop;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Resource;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class DivideTIFColor : WrapDivideV, IPlugin, IPluginInit
    {
        public override int Ordinal
        {
            get
            {
                return 10;
            }
        }

        protected override IDividedInput Divide(IWorkItem item)
        {
            ITiffPage page;
            // Items whose document data is not a TIFF page return null and are not divided.
            if (!ExecHelper.DocItemData<ITiffPage>(item, out page))
            {
                return null;
            }
            ColorSync sync = new ColorSync(page.Colors);
            IWorkItem avatar = item.Avatar();
            item.Start();
            item.ChainAbort(avatar);
            avatar.ChainComplete(item, delegate (IWorkItem o) {
                // Only the error bits of the avatar's status are kept, and the product is raised
                // only when they equal Success. Nothing happens if no colour page ever reached the
                // ColorSync.
                ItemStatus status = o.Status & ItemStatus.CompleteErrors;
                ITiffPage tiff = sync.Tiff8;
                if (tiff != null)
                {
                    if (status == ItemStatus.Success)
                    {
                        IDocItem2 avatar1 = ProductItemAct.Activate((IDocData)tiff);
                        ITiffPage page2 = ExecHelper.DocItemData<ITiffPage>(item);
                        // Before the Product121Args signal is raised, the merged page takes the
                        // source file of the original item's page.
                        tiff.SourceFile = page2.SourceFile;
                        base.Host.Signal.Raise<Product121Args>(new Product121Args
                        {
                            Work = item,
                            Product = avatar1
                        });
                    }
                    else
                    {
                        // Each entry is deleted through the DeleteFile service of the COM host of
                        // the first RDT resource in the cluster. Any failure, including an empty
                        // cluster, is only traced.
                        foreach (string str in tiff.Colors)
                        {
                            try
                            {
                                IResCluster cluster = base.Host.Find<IResCluster>();
                                Beldevo.Workflow.Resource.RDT.ResRDTMean mean = Enumerable.First<Beldevo.Workflow.Resource.RDT.ResRDTMean>(Enumerable.Cast<Beldevo.Workflow.Resource.RDT.ResRDTMean>(cluster.Items));
                                IClrHost host = COMActivator.CLRHost(mean.Inner.ComHost);
                                HostSvcExtension.HostSvc<bool>(host, "DeleteFile", new object[] { str });
                            }
                            catch
                            {
                                TraceExtension.TraceDeleteFail(TraceExtension.FindTrace(base.Host), str);
                            }
                        }
                    }
                }
            });
            // Each colour becomes one divided work under the avatar, and all of them share the
            // ColorSync, so its countdown matches the number of works.
            IEnumerable<DividedWorkV> source = Enumerable.Select<string, DividedWorkV>(page.Colors, (s) => DividedWorkV.Activate(avatar, s, sync));
            return new DividedInputListV(avatar, Enumerable.ToArray<DividedWorkV>(source));
        }

        public void Initiate(IProcessHost host)
        {
            base.Host = host;
            host.Starting += (o, a) =>
            {
                var filters = host.Filters();
                FilterChain.Chain(filters, new FilterMergeTiff8());
            };
            base.Initiate(host);
        }
    }
    [Serializable]
    public class ColorReadyArgs : EventArgs
    {
        /// <summary>
        /// Color is the first colour of Tiff, so Tiff must be set and hold at least one colour
        /// before Color is read.
        /// </summary>
        public string Color { get { return Tiff.Colors[0]; } }
        public ITiffPage Tiff { get; set; }
    }

    public class ColorSync
    {
        private ITiffPage _tiff;
        private int _count;
        /// <summary>
        /// The countdown starts at the number of colours. Complete decrements it under the lock and
        /// returns true when it reaches zero; for example, with three colours the third call
        /// returns true.
        /// </summary>
        public ColorSync(string[] colors) { _count = colors.Length; }
        public ITiffPage Tiff8 { get { return _tiff; } }
        public bool Complete(ITiffPage tiff)
        {
            lock (this)
            {
                if (_tiff == null)
                    _tiff = tiff;
                else
                    _tiff.AddPlate(tiff[tiff.Colors[0]]);
                _count--;
                return _count == 0;
            }
        }
    }

}
