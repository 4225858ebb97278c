/*
 * Holds one settable float; GetValue matches Func<float>, so it can serve as a branch.
 */
using System;

namespace Beldevo.Brabetra.JTP.Progress
{
    [Serializable]
    public class SingleVal
    {
        public float Value { get; set; }

        public float GetValue()
        {
            return Value;
        }
    }
}
