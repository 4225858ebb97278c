/*
 * Pairs a listener registry, whose Unregister returns a bool, with the Loaded callback that
 * listeners receive.
 */
namespace Beldevo.PlatformServices.Persist
{
    public interface ILoadFiring<T>
    {
        void Register(ILoadNotify<T> listener);
        bool Unregister(ILoadNotify<T> listener);
    }

    // 加载完成后引发事件通知的上游编写器
    public interface ILoadNotify<T>
    {
        void Loaded(T source);
    }
}
