using Beldevo.Brabetra.Process.Compose.Contract;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.PDF;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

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
            if (dongleService.CheckSysRight(10, 1, ref k1_n) == 0)
            {
                checkResult += 1;
            }
            if (dongleService.CheckSysRight(11, 1, ref k1_n) == 0)
            {
                checkResult += 2;
            }
            if (dongleService.CheckSysRight(12, 1, ref k1_n) == 0)
            {
                checkResult += 4;
            }
            if (dongleService.CheckSysRight(13, 1, ref k1_n) == 0)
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
