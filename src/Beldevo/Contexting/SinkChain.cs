/*
 * Keeps interceptor lists ordered by InterceptLevel and walks them for one message. SinkChain's
 * helpers insert or remove an interceptor. They work either on a copy of the list, so a list
 * already handed to a running chain does not change under it, or on the list itself. The comparer
 * picks ascending order for enter hooks and descending order for leave hooks. ProcChain holds one
 * enumerator over such a list. Each CallNext advances it and lets the next interceptor process the
 * message; after the last one, the message goes to the next remoting sink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting.Messaging;
using System.Reflection;

using Beldevo.Reflection;

namespace Beldevo.Contexting
{
    public sealed class SinkChain
    {
        public delegate bool CompareLevel(InterceptLevel l1, InterceptLevel l2);

        /// <summary>
        /// Returns a new list with the instance placed before the first entry for which
        /// compare(instance level, entry level) holds, or appended at the end. Returns null when
        /// the instance is met among the entries scanned. Example with EnterComparer and levels
        /// [1,3]: a level-2 instance fails against 1, passes against 3, giving [1,2,3].
        /// </summary>
        public
        static
        List<IInterceptor>
        InsertSink(IInterceptor instance, List<IInterceptor> list, CompareLevel compare)
        {
            List<IInterceptor> result;
            int    count = list.Count;

            for (int inx = 0; inx < count; inx ++) {
                IInterceptor check = list[inx];
                if (check == instance)  // has exists, not happened here
                    return null;
                if (compare(instance.Level, check.Level)) {
                    result = list.GetRange(0, count);
                    result.Insert(inx, instance);
                    return result;
                }
            }
            result = list.GetRange(0, count);
            result.Add(instance);
            return result;
        }

        /// <summary>
        /// Same placement as InsertSink, but it edits the list passed in; false means the instance
        /// was already met and nothing changed.
        /// </summary>
        public
        static
        bool 
        DirectInsertSink(IInterceptor instance, List<IInterceptor> list, CompareLevel compare)
        {
            for (int inx = 0; inx < list.Count; inx ++) {
                IInterceptor check = list[inx];
                if (check == instance)  // has exists, not happened here
                    return false;
                if (compare(instance.Level, check.Level)) {
                    list.Insert(inx, instance);
                    return true;
                }
            }
            list.Add(instance);
            return true;
        }

        public
        static
        List<IInterceptor>
        RemoveSink(IInterceptor instance, List<IInterceptor> list)
        {
            // Null when the instance is absent; otherwise a copy without its first occurrence,
            // leaving the original list untouched.
            int inx = list.IndexOf(instance);
            if (inx < 0)
                return null;    // may be duplicated notify, not happened here
            List<IInterceptor> result = list.GetRange(0, list.Count);
            result.RemoveAt(inx);
            return result;
        }

        public static readonly CompareLevel EnterComparer = new CompareLevel(CompareEnterHook);
        public static readonly CompareLevel LeaveComparer = new CompareLevel(CompareLeaveHook);

        /// <summary>
        /// Strict less-than puts a new enter hook before the first higher level, so lower levels
        /// come first and equal levels keep the order they were added in.
        /// </summary>
        private static bool CompareEnterHook(InterceptLevel l1, InterceptLevel l2)
        {
            return l1 < l2;
        }

        /// <summary>
        /// Greater-or-equal puts a new leave hook before the first entry of the same or lower
        /// level. Example: [3,2] plus a new 2 gives [3, new 2, old 2], so higher levels come first
        /// and the newest of equals leads.
        /// </summary>
        private static bool CompareLeaveHook(InterceptLevel l1, InterceptLevel l2)
        {
            return l1 >= l2;
        }

    }
        
    public sealed class ProcChain: IProcChain
    {
        // can only call once
        public MethodInfo BindMethod(IMessage msg)
        {
            // The bound method is cached on first use, so later calls return it even when given a
            // different message.
            if (_binded == null)
                _binded = BindHelper.BindMethod((IMethodMessage)msg, TargetType);
            return _binded;
        }
        
        public IMessage CallNext(IMessage msg)
        {
            // Each call consumes one link of the shared enumerator; the chain can be walked only
            // once per ProcChain.
            if (_it.MoveNext())
                return _it.Current.Process(msg, this);
            return _next.SyncProcessMessage(msg);
        }

        ContextBoundObject IProcChain.Target
        {
            get { return Target; }
        }

        public Type TargetType
        {
            // Needs Target to be set first, otherwise GetType is called on null.
            get { return Target.GetType(); }
        }

        public ContextBoundObject Target
        {
            get { return _target; }
            set { _target = value; }
        }
        
        public ProcChain(IList<IInterceptor> sinks, IMessageSink next)
        {
            _next  = next;
            _it    = sinks.GetEnumerator();
        }

        private IMessageSink                _next;
        private IEnumerator<IInterceptor>   _it;
        private ContextBoundObject          _target;
        private MethodInfo                  _binded;
    }

}
