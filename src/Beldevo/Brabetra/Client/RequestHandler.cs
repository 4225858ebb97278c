/*
 * Adapts typed handlers to the untyped IRequestHandler. The explicit interface Process casts the
 * ClientRequest to the handler's request type and calls the typed override. The NR variant always
 * returns ServerNoReturn.Value. The two attributes supply the Type keys used to build the
 * request-handler and fault-handler maps.
 */
using System;
using Beldevo.Reflection;
using System.Diagnostics;

namespace Beldevo.Brabetra.Client
{
    public abstract class RequestHandler<ReqType, RetType>: IRequestHandler 
        where ReqType: ClientRequest
        where RetType: ServerReturn
    {
        public abstract RetType Process(ReqType msg);

        ServerReturn IRequestHandler.Process(ClientRequest req)
        {
            // If a map key and its handler disagree, this cast throws InvalidCastException.
            // Request then turns that exception into a ServerFault, because it is not a
            // FaultException.
            return Process((ReqType)req);
        }
    }

    public abstract class RequestHandler<ReqType>: RequestHandler<ReqType, ServerReturn>
        where ReqType: ClientRequest
    {
    }

    public abstract class RequestHandlerNR<ReqType>: IRequestHandler
        where ReqType: ClientRequest
    {
        public abstract void Process(ReqType msg);

        ServerReturn IRequestHandler.Process(ClientRequest req)
        {
            Process((ReqType)req);
            return ServerNoReturn.Value;
        }
    }


    /// <summary>
    /// AllowMultiple lets one handler class serve several request types, and Inherited = false
    /// keeps subclasses from picking up the key. The Debug.Assert fails for ClientRequest itself,
    /// because IsSubclassOf requires a strict subclass.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RequestTypeAttribute : Attribute, IKeyAttribute<Type>
    {
        public RequestTypeAttribute( Type reqType )
        {
            Debug.Assert(reqType.IsSubclassOf(typeof(ClientRequest)));
            Key = reqType;
        }

        #region IKeyAttribute<Type> Members

        public Type Key { get; private set; }

        #endregion
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class FaultTypeAttribute : Attribute, IKeyAttribute<Type>
    {
        public FaultTypeAttribute(Type reqType)
        {
            Debug.Assert(reqType.IsSubclassOf(typeof(ServerFault)));
            Key = reqType;
        }

        #region IKeyAttribute<Type> Members

        public Type Key { get; private set; }

        #endregion
    }
}
