/*
 * Answers spot-color queries from the color engine callback by finding the first SoptColorParams
 * entry whose SpotName equals the requested name and returning its first four ColorValue
 * components. No match, or a null SoptColorParams array, yields false with all four outputs set to
 * zero, and ReportMsg discards every message.
 */
using System;
using System.Linq;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools
{
    class PCCB : IPCCallback
    {
        #region IPCCallback
        public IPCCallback Next
        {
            get;
            set;
        }

        public IProcCB CallBack
        {
            get;
            set;
        }

        public void ReportMsg(uint code, string param)
        {
        }
        #endregion

        #region IPCSpotEvalute
        public bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4)
        {
            try
            {
                var find = from o in SoptColorParams
                           where o.SpotName == SpotName
                           select o;
                // Matching is exact ordinal string equality, and when names repeat the earliest
                // entry wins. ColorValue needs at least four elements; with fewer, the indexing
                // throws IndexOutOfRangeException, which is not caught here.
                if (find.Count() > 0)
                {
                    var value = find.First().ColorValue;
                    c1 = value[0];
                    c2 = value[1];
                    c3 = value[2];
                    c4 = value[3];
                    return true;
                }
                else
                {
                    c1 = c2 = c3 = c4 = 0;
                    return false;
                }
            }
            catch (ArgumentNullException)
            {
                c1 = c2 = c3 = c4 = 0;
                return false;
            }
        }
        public SoptColorParam[] SoptColorParams
        {
            get;
            set;

        }
        #endregion
    }

   
}
