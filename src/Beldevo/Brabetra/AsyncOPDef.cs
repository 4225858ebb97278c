using System;
using System.Diagnostics;
using System.Threading;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 默认的异步操作：工作在线程池中执行；工作抛出异常时以异常消息中的错误码（否则-1）结束
    /// </summary>
    public class AsyncOPDef : IAsyncOP
    {
        private float _progress;
        private int? _result;

        public float Progress
        {
            get { return _progress; }
        }

        public bool IsComplete
        {
            get { return _result.HasValue; }
        }

        public int? Result
        {
            get { return _result; }
        }

        public Action<IAsyncOP> OnComplete { get; set; }

        public void Start(Action<IAsyncOP> work)
        {
            ThreadPool.QueueUserWorkItem(s =>
            {
                try
                {
                    work(this);
                    if (!IsComplete)
                        Complete(0);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                    int code;
                    if (!int.TryParse(e.Message, out code))
                        code = -1;
                    Complete(code);
                }
            });
        }

        public void SetProgress(float progress)
        {
            _progress = progress;
        }

        public void Complete(int result)
        {
            if (IsComplete)
                return;
            _result = result;
            var call = OnComplete;
            if (call != null)
                call(this);
        }
    }
}
