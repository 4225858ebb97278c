/*
 * Carries the IsOverlap and IsOverMedia flags as one parameter value.
 */
namespace Beldevo.Brabetra.JTP.Print.JDF
{
    public struct OverMediaParam
    {
        public bool IsOverlap;
        public bool IsOverMedia;
    }
}
