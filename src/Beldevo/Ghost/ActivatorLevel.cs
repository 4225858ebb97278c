using System;

namespace Beldevo.Ghost
{
    // 激活器必须要按序激活, 激活的过程中获得了这个序列，并按照它们
    // 被定义的先后顺序以及内容来组织成职责链, 如果没有类型激活, 会
    // 定义一个默认的类型来构造.

    [Serializable]
    public enum ActivatorLevel
    {
        // 标志，例如恒等标志, Remoting 标志
        Initial         = 0,

        // 定义平台的类型,默认为 Workload
        Platform        = 10,

        // 构造持久化对象，必须位于下一个级别之前.
        Persist         = 40,

        // 定义拦截器将来作用在对象上.
        Intercept       = 120,

        // Creator's manipulator : 比如 Manager
        Activation      = 160,

        // 补齐定义的类型
        PartialImp      = 240
    }

    // 该接口用于激活器的排序
    public interface ICloakAttribute
    {
        /// <summary>
        /// ActivatorComparer sorts by this value, so lower levels come first; equal levels compare
        /// as equal.
        /// </summary>
        ActivatorLevel Level { get; }
    }
}
