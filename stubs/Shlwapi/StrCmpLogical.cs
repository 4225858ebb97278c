// Stand-in for shlwapi.dll's StrCmpLogicalW, Windows' "natural" string order (as Explorer sorts
// file names), which has nothing behind it under Mono on Linux: case is ignored and runs of digits
// compare by their numeric value ("p2" before "p10").
namespace Shlwapi
{
    public static class StrCmpLogical
    {
        public static int StrCmpLogicalW(string psz1, string psz2)
        {
            int i = 0, j = 0;
            while (i < psz1.Length && j < psz2.Length)
            {
                if (char.IsDigit(psz1[i]) && char.IsDigit(psz2[j]))
                {
                    int s1 = i, s2 = j;
                    while (s1 < psz1.Length && psz1[s1] == '0') s1++;
                    while (s2 < psz2.Length && psz2[s2] == '0') s2++;
                    int e1 = s1, e2 = s2;
                    while (e1 < psz1.Length && char.IsDigit(psz1[e1])) e1++;
                    while (e2 < psz2.Length && char.IsDigit(psz2[e2])) e2++;
                    if (e1 - s1 != e2 - s2)
                        return e1 - s1 < e2 - s2 ? -1 : 1;
                    int cmp = string.CompareOrdinal(psz1, s1, psz2, s2, e1 - s1);
                    if (cmp != 0)
                        return cmp < 0 ? -1 : 1;
                    i = e1;
                    j = e2;
                    continue;
                }
                char c1 = char.ToUpperInvariant(psz1[i]), c2 = char.ToUpperInvariant(psz2[j]);
                if (c1 != c2)
                    return c1 < c2 ? -1 : 1;
                i++;
                j++;
            }
            return (psz1.Length - i).CompareTo(psz2.Length - j);
        }
    }
}
