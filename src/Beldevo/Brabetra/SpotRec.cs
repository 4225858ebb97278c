/*
 * Serializable value type with a name, an output flag, an angle and float fields c, m, y and k.
 */
using System;

namespace Beldevo.Brabetra
{
    [Serializable]
    public struct SpotRec
    {
        public string name;
        public bool output;
        public float angle;
        public float c;
        public float m;
        public float y;
        public float k;
    }
}
