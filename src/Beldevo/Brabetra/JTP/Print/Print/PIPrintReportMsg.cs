/*
 * Adds a filter to the host's filter chain when the host starts, and the filter sends print
 * progress messages to the work item's OperItem under the "Print" category. Init0 subscribes to
 * print message events in the context. Init reports where the item sits in the divided-item tree
 * and then reports that printing has started. Finish reports the end of printing, and Broken
 * reports the failure. The SpotName field is written while Init builds its message and is read by
 * both Init and Finish, so the suffix Finish shows depends on an earlier Init call on the same
 * filter instance.
 */
using System;
using Beldevo.Color.IJP;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Proof.Print;
using MessageType = Beldevo.Color.IJP.MessageType;

namespace Beldevo.Brabetra.JTP.Print.Print {
    [Serializable]
    public class PIPrintReportMsg : IPlugin, IPluginInit {
        #region IPluginInit 成员
        public void Initiate( IProcessHost host ) {
            host.Starting += ( o, a ) =>
                FilterChain.Chain( PluginHelper.Filters( host ), new Filter() );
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

        private class Filter : IJPFilter {
            private string SpotName;
            #region IJPFilter 成员

            public override int Ordinal {
                get { return -31; }
            }

            public override void Init0( IWorkItem item, ContextDict ctx ) {
                var oper = item.StepDict().Find<OperItem>();
                ctx.Connect( new EventHandler<BrokenEventArgs>( ( o, a ) => {
                    return;
                } ) );
                // Each print message raised through the context is forwarded with the OperItem
                // captured here, so the handler does not look it up again.
                ctx.Connect( new EventHandler<PrintMsgArgs>( ( o, a ) => {
                    ReportMsg( oper, a.Message, a.MsgType );
                } ) );
                base.Init0( item, ctx );
            }

            /// <summary>
            /// Maps MessageType to a Brabetra report level: Error becomes Error, Debug becomes
            /// Information, Warning becomes Warning, and every other value, including unlisted
            /// ones, becomes Normal.
            /// </summary>
            private void ReportMsg( OperItem oper, string msg, MessageType type ) {
                int t;
                switch( type ) {
                    case MessageType.Error:
                        t = Beldevo.Brabetra.ReportType.Error;
                        break;
                    case MessageType.Debug:
                        t = Beldevo.Brabetra.ReportType.Information;
                        break;
                    case MessageType.Warning:
                        t = Beldevo.Brabetra.ReportType.Warning;
                        break;
                    default:
                        t = Beldevo.Brabetra.ReportType.Normal;
                        break;
                }

                oper.Report( "Print", msg, t );
            }

            public override void Init( IWorkItem item, ContextDict ctx, ref PrintItem param ) {
                // The base initialisation runs before any reporting, so the messages come after
                // whatever the base Init does.
                base.Init( item, ctx, ref param );
                var dict = item.StepDict();
                var oper = dict.Find<OperItem>();
                var div = ( IDividedWorkItem )item;
                //获取拆分索引信息
                var printMsg = PrintMsg( div );
                // An empty result means no spot, copy or counted overlap was found along the
                // parent chain, and then no location line is reported.
                if( !string.IsNullOrEmpty( printMsg ) ) {
                    oper.Report( "Print", printMsg, 0 );
                }

                var watch = dict.Find<PrintPageController>();
                // Concatenating a null SpotName gives the caption alone, so before any spot has
                // been seen this is just the caption; with caption "Job1" and SpotName ".Gold" it
                // gives "Job1.Gold".
                var spotName = item.Caption + SpotName;
                // When the page controller reports a screen change for this item, the spot suffix
                // is dropped and only the caption is shown.
                if ( watch.IsNeedChangeScreen( div, true ) ) {
                    spotName = item.Caption;
                }

                oper.Report( "Print", string.Format( Resource.PrintStart, spotName ), 0 );

            }

            /// <summary>
            /// Walks from the item up through every IDividedWorkItem parent and collects one text
            /// each for spot, copy and overlap. Because a later match overwrites an earlier one, a
            /// level nearer the root wins. The caption is taken from the starting item.
            /// </summary>
            private string PrintMsg( IDividedWorkItem item ) {
                var msg = string.Empty;
                var copy = string.Empty;
                var overlap = string.Empty;
                var spot = string.Empty;
                var caption = item.Caption;
                bool hasMsg = false;
                while( item != null ) {
                    if( item.DivideIndex is OverlapIndex ) {
                        var overlapIndex = ( OverlapIndex )item.DivideIndex;
                        // A single overlap is not worth reporting, so hasMsg stays false unless
                        // the total is above one; OverlapNo 0 of 3 is shown as 1 of 3.
                        if( overlapIndex.TotalOverlapCount > 1 ) {
                            overlap = string.Format( Resource.OverlapMsg, overlapIndex.OverlapNo + 1,
                                                     overlapIndex.TotalOverlapCount );
                            hasMsg = true;
                        }
                    }
                    else if( item.DivideIndex is SpotIndex ) {
                        var spotIndex = ( SpotIndex )item.DivideIndex;
                        spot = string.Format( Resource.SpotMsg, spotIndex.SpotName );
                        // SpotName is only assigned when a SpotIndex is found; otherwise it keeps
                        // the value from an earlier call on this filter.
                        SpotName = ".";
                        SpotName += spotIndex.SpotName;
                        hasMsg = true;
                    }
                    else if( item.DivideIndex is CopyIndex ) {
                        var copyIndex = ( CopyIndex )item.DivideIndex;
                        // Copy numbers are zero-based in the index and shown one-based, so CopyNo
                        // 1 with TotalCopy 4 reads as 2 of 4.
                        copy = string.Format( Resource.CopyMsg, copyIndex.CopyNo + 1,
                                              copyIndex.TotalCopy );
                        hasMsg = true;
                    }
                    item = item.Parent as IDividedWorkItem;
                }
                if( hasMsg ) {
                    msg = string.Format( Resource.PrintingMsg, caption, spot, copy, overlap );
                }
                return msg;
            }

            public override void Finish( IWorkItem item, ContextDict ctx ) {
                base.Finish( item, ctx );
                var dict = item.StepDict();
                var oper = dict.Find<OperItem>();
                var div = ( IDividedWorkItem )item;
                var watch = dict.Find<PrintPageController>( );
                var spotName = item.Caption + SpotName;
                // Uses the same suffix rule as Init, so the start and end messages name the item
                // the same way.
                if ( watch.IsNeedChangeScreen( div, true ) ) {
                    spotName = item.Caption;
                }
                oper.Report( "Print", string.Format( Resource.PrintEnd, spotName ), 0 );
            }

            public override void Broken( IWorkItem item, ContextDict ctx, Exception exp ) {
                var oper = item.StepDict().Find<OperItem>();
                // Reports the error before calling the base Broken, which is the opposite order to
                // Init and Finish.
                oper.Report( "Print", Resource.InternalError, ReportType.Error );
                oper.Report( "Print", string.Format( Resource.PrintFail, item.Caption ),
                             ReportType.Error );

                base.Broken( item, ctx, exp );
            }

            #endregion
        }
    }
}
