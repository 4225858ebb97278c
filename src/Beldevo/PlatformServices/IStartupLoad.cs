namespace Beldevo.PlatformServices
{
    // 一个全局的, 需要访问 Service 的机制, 这里也存在这较大的变化, 主要的问题是由于
    // 调用发起方和执行方的关系发生了变化. 在多宿区的情况下, 调用发起方的时机未必和
    // 执行方相同, 从而引发的问题.
    public interface IStartupLoad
    {
        void Register(object obj);
        void Unregister(object obj);
        void Fire();
    }
}
