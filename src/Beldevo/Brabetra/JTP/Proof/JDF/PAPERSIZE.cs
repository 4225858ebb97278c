/*
 * Paper size identifiers numbered from 0 in declaration order, beginning with CUSTOMPAPERSIZE.
 */
namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    enum PAPERSIZE
    {
        CUSTOMPAPERSIZE,
        LEGALPAPERSIZE,
        LETTERPAPERSIZE,
        A5PAPERSIZE,
        B5PAPERSIZE,
        A4PAPERSIZE,
        A4LPAPERSIZE,
        B4PAPERSIZE,
        A3PAPERSIZE,
        A3WPAPERSIZE,
        UA3PAPERSIZE,
        B3PAPERSIZE,
        A2PAPERSIZE,
        B2PAPERSIZE,
        A1PAPERSIZE,
        B1PAPERSIZE,
        A0PAPERSIZE,
        B0PAPERSIZE,
        /// <summary>
        /// Comes last, so its value, 18, equals the count of sizes declared before it.
        /// </summary>
        PAPERSIZE_NUMBER,

    }
}
