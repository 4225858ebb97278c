/*
 * Reports the progress and result of a queued operation by its Guid. Once the operation is
 * complete its entry is removed, so a repeat poll with the same Guid throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(PollAsyncOP))]
    class PollAsyncOPHandler : RequestHandler<PollAsyncOP, RetAsyncOP>
    {
        public override RetAsyncOP Process(PollAsyncOP msg)
        {
            IAsyncOP op = AsyncSession.Current().Fetch(msg.ID);
            if (op == null) throw new InvalidOperationException();
            if (op.IsComplete)
                AsyncSession.Current().Remove(msg.ID);
            // The float progress is truncated by the cast, so 99.9 reports as 99.
            return new RetAsyncOP()
            {
                ID = msg.ID,
                Progress = (int)op.Progress,
                Result = op.Result
            };
        }
    }
}
