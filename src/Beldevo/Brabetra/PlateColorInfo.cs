/*
 * Fixed lists of colour names, plus string extension methods that test a name against them.
 */
namespace Beldevo.Brabetra
{
    public static class NameConst
    {
        #region 颜色名称

        static readonly string[] CMYK = { "Cyan", "Magenta", "Yellow", "Black" };
        static readonly string[] CMYKG = { "Cyan", "Magenta", "Yellow", "Black", "Gray" };
        static readonly string[] RGBA = { "Red", "Green", "Blue", "Gray" };
        /// <summary>
        /// Returns the shared static array itself, not a copy, so writing into it changes every
        /// later result.
        /// </summary>
        public static string[] NameCMYKG()
        {
            return CMYKG;
        }

        public static string[] NameCMYK()
        {
            return CMYK;
        }
        public static string[] NameRGBA()
        {
            return RGBA;
        }
        public static bool IsCMYK(this string color)
        {
            // The comparison is exact and case-sensitive, so "Cyan" matches and "cyan" does not.
            foreach (string cm in CMYK)
            {
                if (cm == color)
                    return true;
            }
            return false;
        }

        public static bool IsCMYKG(this string color)
        {
            // Same test as IsCMYK, with Gray added to the list.
            foreach (string cmg in CMYKG)
            {
                if (cmg == color)
                    return true;
            }
            return false;
        }

        public static readonly string ProofLineColor = "PROOF200402041614";
        public static bool IsProofLine(this string color)
        {
            // True only for an exact match with ProofLineColor.
            return color == ProofLineColor;
        }
        #endregion
    }
}
