using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 服务器错误：带错误码（ErrorNo 或服务器返回码）
    /// </summary>
    [Serializable]
    public class ExceptionBase : Exception
    {
        protected ExceptionBase(int errorNo, string message)
            : base(message)
        {
            ErrorNo = errorNo;
        }

        protected ExceptionBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorNo = info.GetInt32("ErrorNo");
        }

        public int ErrorNo { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorNo", ErrorNo);
        }

        public static ExceptionBase Instance(int errorNo, string message)
        {
            return new ExceptionBase(errorNo, message);
        }

        public static void Raise(int errorNo, params object[] args)
        {
            throw Instance(errorNo, Describe(errorNo.ToString(), args));
        }

        public static void Raise(Beldevo.Brabetra.ErrorNo errorNo, params object[] args)
        {
            throw Instance((int)errorNo, Describe(errorNo.ToString(), args));
        }

        private static string Describe(string error, object[] args)
        {
            if (args == null || args.Length == 0)
                return error;
            return string.Format("{0}: {1}", error, string.Join(", ", Array.ConvertAll(args, o => Convert.ToString(o))));
        }
    }
}
