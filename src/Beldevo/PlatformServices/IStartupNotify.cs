/*
 * Declares one parameterless Startup callback that implementers provide.
 */
namespace Beldevo.PlatformServices
{
    public interface IStartupNotify
    {
        void Startup();
    }
}
