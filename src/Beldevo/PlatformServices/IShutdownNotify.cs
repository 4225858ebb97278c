/*
 * Declares one parameterless Shutdown callback that implementers provide.
 */
namespace Beldevo.PlatformServices
{
    public interface IShutdownNotify
    {
        void Shutdown();
    }
}
