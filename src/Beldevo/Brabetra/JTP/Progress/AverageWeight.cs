/*
 * Progress computed as the plain mean of branch functions, which are evaluated on each Value call
 * under the instance lock; with no branches the result is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.JTP.Progress
{
    [Serializable]
    public class AverageWeight
    {
        public AverageWeight()
        {
            Branch = new List<Func<float>>();
        }

        public float Value()
        {
            lock (this)
            {
                if (Branch.Count == 0)
                    return 0.0f;
                return Branch.Average(f => f());
            }
        }

        List<Func<float>> Branch { get; set; }

        public Func<float> this[int inx]
        {
            get
            {
                Func<float> sub;
                lock (this)
                {
                    sub = Branch[inx];
                }
                return sub;
            }
            // Setting past the end pads with zero-returning branches, which count as 0 in the
            // mean; for example, with one branch, setting [3] adds fillers at 1 and 2 and stores
            // the value at 3.
            set
            {
                lock (this)
                {
                    if (inx < Branch.Count)
                    {
                        Branch[inx] = value;
                        return;
                    }
                    //Fill
                    Branch.AddRange(Enumerable.Repeat(() => 0.0f, inx - Branch.Count));
                    Branch.Add(value);
                }
            }
        }


        public void Add(Func<float> branch)
        {
            lock (this)
            {
                Branch.Add(branch);
            }
        }
    }
}
