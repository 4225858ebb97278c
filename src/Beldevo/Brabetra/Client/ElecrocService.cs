/*
 * Hosts a WCF service that routes each ClientRequest to an IRequestHandler chosen by the request's
 * exact runtime type. ExtMain registers the request-handler and fault-handler maps with the hub
 * before it opens the ServiceHost, so both maps exist before the first call can arrive. Request
 * runs the handler and turns any non-fault exception into a ServerFault through ConvertFault.
 * PostRequest runs the handler and drops its result. WCF creates one instance per session and lets
 * calls run concurrently, and a static counter shared by all instances tracks how many are alive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using Beldevo.Reflection;
using System.Reflection;
using System.Diagnostics;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = int.MaxValue)]
    [ElecrocExtension]
    public class ElecrocService : IElecrocClient
    {
        /// <summary>
        /// Resolved once per instance, which means once per session, when WCF constructs the
        /// service; only Request uses this copy.
        /// </summary>
        Dictionary<Type, IRequestHandler> _map = ExtPoint.Services.Find<Dictionary<Type, IRequestHandler>>();

        #region Service Activation Tracking
        static int _count;
        /// <summary>
        /// Reads OperationContext.Current, so it must run inside a WCF call context. The Closed
        /// handler decrements the shared count when the session ends, and Interlocked keeps the
        /// count consistent across concurrent sessions.
        /// </summary>
        public ElecrocService()
        {
            var ct = System.Threading.Interlocked.Increment(ref _count);
            // Stays quiet until more than 20 instances are alive; the 21st logs "Born: 21".
            if (ct > 20) Trace.WriteLine("ElecrocService Born: " + ct);
            OperationContext.Current.InstanceContext.Closed += (o, a) =>
                {
                    var ct2 = System.Threading.Interlocked.Decrement(ref _count);
                    // Logs while the count is still above 20, and once more when the last instance
                    // closes and the count reaches 0.
                    if (ct2 > 20 || ct2 == 0) Trace.WriteLine("ElecrocService Dead: " + ct2);
                };
        }
        #endregion

        #region IElecrocClient Members
        /// <summary>
        /// The lookup uses the exact type, so a subclass of a registered request type finds no
        /// handler unless it is registered itself. It then ends in NoHandlerFoundFault, which
        /// carries the type's full name.
        /// </summary>
        public ServerReturn Request(ClientRequest req)
        {
            var reqType = req.GetType();
            IRequestHandler handler;
            if (_map.TryGetValue(reqType, out handler))
            {
                try
                {
                    return handler.Process(req);
                }
                catch (FaultException)
                {
                    throw;
                }
                catch (Exception exp)
                {
                    Debug.WriteLine(exp);
                    return ContractExtension.Throw<ServerFault>(ConvertFault(exp));
                }
            }
            return ContractExtension.Throw<NoHandlerFoundFault>( 
                new NoHandlerFoundFault(){ RequestType = reqType.FullName }
                );
        }

        /// <summary>
        /// 简单投送一个请求，不返回响应，也不报告任何错误(通常是纯粹单向通知)
        /// </summary>
        /// <param name="req"></param>
        public void PostRequest(ClientRequest req)
        {
            // Fetches the map again instead of using _map. With no catch here, an exception from
            // Process leaves this method.
            var map = ExtPoint.Services.Find<Dictionary<Type, IRequestHandler>>();
            var reqType = req.GetType();
            IRequestHandler handler;
            if (map.TryGetValue(reqType, out handler))
            {
                handler.Process(req);
            }
            else
            {
                Debug.WriteLine("Unrecognized Request - " + reqType.FullName);
            }
        }

        /// <summary>
        /// Matches the exception's exact type, so a handler keyed on ArgumentException does not
        /// cover ArgumentNullException. The fallback carries exp.ToString(), which holds the type,
        /// the message and the stack trace.
        /// </summary>
        private ServerFault ConvertFault(Exception exp)
        {
            var map = ExtPoint.Services.Find<Dictionary<Type, IFaultHandler>>();
            var type = exp.GetType();
            IFaultHandler handler;
            if (map.TryGetValue(type, out handler)) return handler.Convert(exp);
            var unspecifiedFault = new UnspecifiedFault();
            unspecifiedFault.Message = exp.ToString(); ;
            return unspecifiedFault;
        }
        #endregion

        #region 扩展入口
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<Dictionary<Type, IRequestHandler>>(o => LoadHelper<Type, IRequestHandler>.LoadMap(typeof(RequestTypeAttribute), Assembly.GetExecutingAssembly()));
            hub.WrapBuffered<Dictionary<Type, IRequestHandler>>(1024, (o, next) => next.Invoke(o)); // 为消息处理器配备缓存.

            hub.Register<Dictionary<Type, IFaultHandler>>(o => LoadHelper<Type, IFaultHandler>.LoadMap(typeof(FaultTypeAttribute), Assembly.GetExecutingAssembly()));
            hub.WrapBuffered<Dictionary<Type, IFaultHandler>>(1024, (o, next) => next.Invoke(o)); // 为故障处理器配备缓存.

            StartWCFHost(hub);//启动WCF服务
        }
        #endregion

        #region WCF 宿主
        /// <summary>
        /// Close runs on a thread-pool work item, so the shutdown event handler returns without
        /// waiting, and any exception from Close is swallowed.
        /// </summary>
        static void StartWCFHost(IKeyedFactory<Type, object> hub)
        {
            var host = new ServiceHost(typeof(ElecrocService));
            host.Open();
            hub.Connect<ServerShutdownArgs>((o, a) =>
                System.Threading.ThreadPool.UnsafeQueueUserWorkItem(
                    s =>
                    {
                        try
                        {
                            host.Close(TimeSpan.FromSeconds(2.13));
                        }
                        catch { }
                    }, null));
        }
        #endregion
    }
}
