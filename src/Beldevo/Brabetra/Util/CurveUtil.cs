/*
 * Tests whether a 24-point curve, given as floats or as a space-separated string, equals one fixed
 * sequence: 0, 1, 3, then 5 through 95 in steps of 5, then 98 and 100.
 */
using System;

namespace Beldevo.Brabetra.Util
{
    static class CurveUtil
    {
        public static bool IsBeeline(string curveStr)
        {
            if(curveStr == null)
                return false;

            // Splitting on single spaces turns repeated spaces into empty entries, which either
            // change the count or make float.Parse throw FormatException. Parsing uses the current
            // culture.
            string[] strs = curveStr.Trim().Split(new char[]{' '});
            if(strs.Length != 24)
                return false;

            float[] curveVals = new float[24];
            for(int i=0; i<curveVals.Length; ++i)
            {
                curveVals[i] = float.Parse(strs[i]);
            }

            return IsBeeline(curveVals);
        }

        public static bool IsBeeline(float[] val)
        {
            if(val.Length != 24)
                return false;

            if(val[0] == 0 && val[1] == 1 && val[2] == 3)
            {
                for(int i=3; i<22; ++i)
                {
                    // For example, i=3 expects 5 and i=21 expects 95.
                    if(val[i] != 5 * (i-2))
                        return false;
                }

                if(val[22] == 98 && val[23] == 100)
                    return true;
            }

            return false;
        }
    }
}
