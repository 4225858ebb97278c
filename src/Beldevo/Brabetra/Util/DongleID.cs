/*
 * Interface whose single method returns a dongle identifier as an int.
 */
namespace Beldevo.Brabetra.Util
{
    public interface IDongleIDFetcher
    {
        int GetDongleID();
    }
}
