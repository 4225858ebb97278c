/*
 * Describes how a named spot color is output, with an optional replacement name and color
 * components.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    public enum SpotOutType
    {
        PRINTCOLOR,
        REPLACE,
        IGNORE,
        OUTPUT
    }
    public struct SoptColorParam
    {
        public string SpotName;
        public SpotOutType OutType;
        public string ReplaceSpotName;
        /// <summary>
        /// PCCB reads the first four entries, so this array needs at least four elements.
        /// </summary>
        public float[] ColorValue;
    }
}
