/*
 * Sets up crash logging for the server. It installs a TraceSource factory whose source passes
 * Error and Critical events to the Windows event log under "Elecroc.Server". It also hooks the app
 * domain's unhandled-exception event, so each crash is traced as a Critical event through that
 * TraceSource.
 */
using System;
using Beldevo.Collections;
using System.Diagnostics;

namespace Beldevo.Brabetra.JTP
{
    [ElecrocExtension]
    class FaultWatcher
    {
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.WrapBuffered<TraceSource>(0, (o, next) =>
                {
                    const string TraceSrc = "Elecroc.Server";
                    // Using event log!!!
                    TraceSource src = new TraceSource(TraceSrc) { Switch = new SourceSwitch("Elecroc.Server", "Error") };
                    // When the source is absent it is registered in the Application log, which is
                    // the default for a null log name. The registration persists, so later starts
                    // skip this step.
                    if (!EventLog.SourceExists(TraceSrc))
                    { EventLog.CreateEventSource(TraceSrc, null); }
                    src.Listeners.Add(new EventLogTraceListener(TraceSrc));
                    return src;
                });

            AppDomain.CurrentDomain.UnhandledException += delegate(Object o, UnhandledExceptionEventArgs a)
            {
                // The TraceSource is looked up at crash time rather than captured in the closure,
                // so it comes from the hub's registration as it stands at that moment.
                TraceSource src = ExtPoint.Services.Find<TraceSource>();
                const string FormatString = "Crash fault: {0}";
                src.TraceSafe(TraceEventType.Critical, FormatString, a.ExceptionObject.ToString());
            };
        }
    }
}
