/*
 * Forwards resource pre-delete and post-delete events from the hub to an IResourceVanish service.
 * The service is looked up on each event, so one registered later still gets the calls; with none
 * registered, the event is ignored.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra;
using System;
namespace Beldevo.Brabetra.Stock {
    [ElecrocExtension]
    public class EventPublisher {
        static void ExtMain(IKeyedFactory<Type, object> hub) {          
            hub.Connect<ResourcePreDeleteArgs>((o, a) => {
                IResourceVanish rv = ExtPoint.Services.Find<IResourceVanish>();
                if (rv != null) rv.PreVanish(a.Resource);
            });
            hub.Connect<ResourcePostDeleteArgs>((o, a) => {
                IResourceVanish rv = ExtPoint.Services.Find<IResourceVanish>();
                if (rv != null) rv.PostVanish(a.Resource);
            });
        }
    }
}
