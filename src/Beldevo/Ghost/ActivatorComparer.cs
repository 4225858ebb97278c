/*
 * Orders cloak attributes by ascending Level: comparing Platform (10) with Persist (40) yields
 * -30, so Platform sorts first.
 */
#region Using directives

using System;
using System.Collections;

#endregion

namespace Beldevo.Ghost
{
    // Activator在数组中的位置次序有严格要求. 我们依据 Level 来排序.
    [Serializable]
    public struct ActivatorComparer : IComparer
    {
        public int Compare(object x, object y) {
            return (int)((ICloakAttribute)x).Level - (int)((ICloakAttribute)y).Level;
        }
    }
}
