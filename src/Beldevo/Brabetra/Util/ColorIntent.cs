/*
 * Rendering intents whose integer values createParamObj passes on, so keep them fixed.
 */
namespace Beldevo.Brabetra.Util
{
    public enum ColorIntent
    {
        Perceptual = 0,
        Saturation = 2,
        Relative = 1,
        Absolute = 3
    }
}
