/*
 * Reports which of four system rights the dongle service grants, packed as bits of one int.
 */
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;
using Beldevo.Brabetra.Process.Compose.Contract;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(ComposeDongleCheck))]
    class ComposeDongleCheckHandler : RequestHandler<ComposeDongleCheck, RetComposeDongleCheck>
    {
        public override RetComposeDongleCheck Process(ComposeDongleCheck arg)
        {
            var dongleService = ExtPoint.Services.Find<IDongleService>();
            
            byte k1_n = 0;
            int checkResult = 0;
            // Each CheckSysRight call that returns 0 sets one bit, worth 1, 2, 4 and 8 in call
            // order. If only the first and third succeed, Result is 1 + 4 = 5. The out value k1_n
            // is never read.
            if (dongleService.CheckSysRight(10, 1, out k1_n) == 0)
            {
                checkResult += 1;
            }
            if (dongleService.CheckSysRight(11, 1, out k1_n) == 0)
            {
                checkResult += 2;
            }
            if (dongleService.CheckSysRight(12, 1, out k1_n) == 0)
            {
                checkResult += 4;
            }
            if (dongleService.CheckSysRight(13, 1, out k1_n) == 0)
            {
                checkResult += 8;
            }
            
            return new RetComposeDongleCheck()
            {
                Result = checkResult
            };
        }
    }
}
