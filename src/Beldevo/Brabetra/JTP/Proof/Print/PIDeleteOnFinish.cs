/*
 * Removes the TIFF plate files of finished pages through the IJP COM host. When the host starts,
 * the plugin adds WrapDeleteOnFinish to the filter chain. For each divided item whose DivideIndex
 * is an int and that carries a TIFF page, the wrapper attaches a status handler. Once the item
 * completes, that handler deletes each colour's file, unless the host's TraceSource is set to
 * Verbose. Wrap returns false in every case.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Beldevo.Interop;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print {
    [Serializable]
    public class WrapDeleteOnFinish : WrapInputV {
        /// <summary>
        /// Set by PIDeleteOnFinish when the wrapper is created. The completion handler uses it to
        /// find the trace source and the resource cluster.
        /// </summary>
        public IProcessHost Host { get; set; }

        /// <summary>
        /// Files are kept only when a trace source exists and its switch level is exactly Verbose;
        /// any other level, or no trace source at all, allows deletion.
        /// </summary>
        private bool LeaveFiles( TraceSource trace ) {
            if( trace == null ) {
                return false;
            }
            return trace.Switch.Level == SourceLevels.Verbose;
        }

        private void DeleteFiles( IWorkItem item, TraceSource trace ) {
            ITiffPage iPage;
            if( item.DocItemData( out iPage ) ) {
                foreach( var color in iPage.Colors ) {
                    var file = iPage[ color ].PathName;
                    try {
                        // The resource lookup is repeated for every file and uses the first
                        // ResIJPMean in the cluster. An empty cluster or a failed cast throws
                        // here, and that exception lands in the catch like a failed delete.
                        var inst = Host.Find<IResCluster>().Items.Cast<ResIJPMean>().First();
                        var clrHost = inst.Inner.ComHost.CLRHost();
                        clrHost.HostSvc<bool>( "DeleteFile", file );
                    }
                    catch {
                        trace.TraceDeleteFail( file );
                    }
                }
            }
        }

        public override int Ordinal {
            get { return 1; }
        }

        public override bool Wrap( object input, IEnqueue call ) {
            var item = input as IDividedWorkItem;
            if( item == null ) {
                return false;
            }

            // Only items divided by a plain int index are handled; spot, copy and overlap indices
            // fall through untouched.
            if( item.DivideIndex is int ) {
                var iPage = item.DocItemData<ITiffPage>();
                if( iPage != null ) {
                    ItemStatusChanged changed = null;
                    changed = ( o, a ) => {
                        // The handler runs on every status change and acts only on those that
                        // WorkItem.IsCompleted accepts.
                        if( WorkItem.IsCompleted( a.Changed ) ) {
                            var trace = Host.FindFilter<TraceSource>();
                            if( LeaveFiles( trace ) ) {
                                return;
                            }
                            DeleteFiles( o, trace );
                        }
                    };
                    item.StatusChanged += changed;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class PIDeleteOnFinish : IPlugin, IPluginInit {
        #region IPluginInit 成员

        public void Initiate( IProcessHost host ) {
            host.Starting += ( o, a ) =>
                FilterChain.Chain( PluginHelper.Filters( host ), new WrapDeleteOnFinish() { Host = host } );
        }

        public void Shutdown( IProcessHost host ) {
        }

        #endregion

        #region IPlugin 成员

        public void Install( IPlugSite site ) {
            site.RegisterActSink( this );
        }

        public void Uninstall( IPlugSite site ) {
        }

        #endregion
    }
}
