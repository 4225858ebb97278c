/*
 * Interface with two string lookups, each keyed by machine name.
 */
namespace Beldevo.Brabetra.Util
{
    public interface ILimitTimeFetcher
    {
        string GetLimitTime(string machine);
        string GetNextVerifyTimeLeft(string machine);
    }
}
