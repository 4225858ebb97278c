/*
 * Answers a DestroyJob request by queuing the job's deletion in the caller's session and returning
 * a Guid with progress 0, which the client then polls.
 */
using System;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{ 
    [RequestType(typeof(DestroyJob))]
    class DestroyJobHandler : RequestHandler<DestroyJob, RetAsyncOP>
    {
        public override RetAsyncOP Process(DestroyJob msg)
        {
            IAsyncOP iap = ExtPoint.Services.Find<IAsyncOP>();
            Guid id = Guid.NewGuid();
            // The job id is registered before the operation because adding the operation may start
            // it at once, and it reads the job id at that moment.
            AsyncSession.Current().Add(id, msg.JobID);
            AsyncSession.Current().Add(id, iap);
            return new RetAsyncOP()
            {
                ID = id,
                Progress = 0                
            };
        }
    }
}
