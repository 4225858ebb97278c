/*
 * Handles ProbeServer requests, bound through the RequestType attribute, with a Process method
 * that ignores each message.
 */
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 刷新部件检测属性
    /// </summary>
    [RequestType(typeof(ProbeServer))]
    class ProbeServerHandler : RequestHandlerNR<ProbeServer>
    {
        public override void Process(ProbeServer msg)
        {
        }
    }
}
