using System;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 服务器端的异步操作：客户端凭ID轮询进度和结果
    /// </summary>
    public interface IAsyncOP
    {
        /// <summary>
        /// 进度，0~100
        /// </summary>
        float Progress { get; }

        bool IsComplete { get; }

        /// <summary>
        /// 完成前为null
        /// </summary>
        int? Result { get; }

        /// <summary>
        /// 完成时调用
        /// </summary>
        Action<IAsyncOP> OnComplete { get; set; }

        /// <summary>
        /// 在后台执行工作，工作中调用SetProgress/Complete
        /// </summary>
        void Start(Action<IAsyncOP> work);

        void SetProgress(float progress);

        void Complete(int result);
    }
}
