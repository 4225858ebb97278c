/*
 * Weighted sum of branch values with weights that are not normalised: weights 0.3 and 0.7 with
 * values 1 and 0.5 give 0.65. AddBranch keeps both lists aligned, and an empty instance gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.JTP.Progress
{
    [Serializable]
    public class BalancedWeight
    {
        public BalancedWeight()
        {
            Balance = new List<float>();
            Branch = new List<Func<float>>();
        }

        public float Value()
        {
            return Branch.Select( (o, inx)=>inx).Sum(i => Balance[i]*Branch[i]());
        }

        private List<float> Balance { get; set; }
        private List<Func<float>> Branch { get; set; }

        public void AddBranch(float balance, Func<float> val)
        {
            Balance.Add(balance);
            Branch.Add(val);
        }

    }
}
