/*
 * Static helpers for 2D affine matrices stored as six floats [a, b, c, d, e, f] and for boxes
 * stored as [x1, y1, x2, y2]. A point maps as x' = x*a + y*c + e and y' = x*b + y*d + f.
 * Composition returns a new array, and the box routines clamp, intersect and rotate.
 */
using Beldevo.Workflow.Process;
using Beldevo.Threading;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP
{
    public static class MatrixOper
    {
        public static float[] Copy(float[] arr)
        {
            var ret = new float[arr.Length];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = arr[i];
            return ret;
        }

        /// <summary>
        /// Returns c2 times c1 in row-vector form, so the result applies c2 first and then c1; for
        /// example, c2 translating by (5,0) and c1 scaling by 2 moves (1,0) to (12,0).
        /// </summary>
        public static float[] Prepend(float[] c1, float[] c2)
        {
            return new float[]
                       {
                           c2[0]*c1[0] + c2[1]*c1[2],
                           c2[0]*c1[1] + c2[1]*c1[3],
                           c2[2]*c1[0] + c2[3]*c1[2],
                           c2[2]*c1[1] + c2[3]*c1[3],
                           c2[4]*c1[0] + c2[5]*c1[2] + c1[4],
                           c2[4]*c1[1] + c2[5]*c1[3] + c1[5],
                       };
        }

        /// <summary>
        /// Applies c1 first, then c2.
        /// </summary>
        public static float[] Append(float[] c1, float[] c2)
        {
            return Prepend(c2, c1);
        }

        /// <summary>
        /// Clamps the box in place, raising its lower corner and lowering its upper corner so it
        /// fits inside limit.
        /// </summary>
        public static void LimitBox(float[] box, float[] limit)
        {
            if (box[0] < limit[0])
                box[0] = limit[0];
            if (box[1] < limit[1])
                box[1] = limit[1];
            if (box[2] > limit[2])
                box[2] = limit[2];
            if (box[3] > limit[3])
                box[3] = limit[3];
        }

        /// <summary>
        /// For example, [0,0,10,10] and [5,5,20,20] give [5,5,10,10]; disjoint boxes give x1 &gt;
        /// x2 or y1 &gt; y2.
        /// </summary>
        public static float[] Intersect(float[] box1, float[] box2)
        {
            var ret = Copy(box1);
            LimitBox(ret, box2);
            return ret;
        }

        public static float[] RotationCTM(float[] box, int angle)
        {
            float x1, y1, x2, y2;
            var ctm = new float[6];
            x1 = box[0];
            y1 = box[1];
            x2 = box[2];
            y2 = box[3];

            // Only quarter turns are distinguished: 450 gives case 1 and 45 gives case 0, while
            // -90 matches no case and leaves the matrix all zeros.
            switch (angle%360/90)
            {
                case 0:
                    ctm[0] = 1;
                    ctm[1] = 0;
                    ctm[2] = 0;
                    ctm[3] = 1;
                    ctm[4] = 0;
                    ctm[5] = 0;
                    break;
                case 1:
                    // The box's upper corner coordinates are swapped in place; for example,
                    // [0,0,100,50] becomes [0,0,50,100] with ctm [0,1,-1,0,50,0], which maps
                    // (100,50) to (0,100).
                    box[2] = y2;
                    box[3] = x2;
                    ctm[0] = 0;
                    ctm[1] = 1;
                    ctm[2] = -1;
                    ctm[3] = 0;
                    ctm[4] = y2;
                    ctm[5] = -x1;
                    break;
                case 2:
                    ctm[0] = -1;
                    ctm[1] = 0;
                    ctm[2] = 0;
                    ctm[3] = -1;
                    ctm[4] = x2;
                    ctm[5] = y2;
                    break;
                case 3:
                    box[2] = y2;
                    box[3] = x2;
                    ctm[0] = 0;
                    ctm[1] = -1;
                    ctm[2] = 1;
                    ctm[3] = 0;
                    ctm[4] = -y1;
                    ctm[5] = x2;
                    break;
            }

            return ctm;
        }

        public static void TransDot(float[] ctm, ref float x, ref float y)
        {
            float xt;
            xt = x*ctm[0] + y*ctm[2] + ctm[4];
            y = x*ctm[1] + y*ctm[3] + ctm[5];
            x = xt;
        }

        public static float[] RotateBBox(float[] ctm, float[] box)
        {
            var x1 = new[] {box[0], box[0], box[2], box[2]};
            var y1 = new[] {box[1], box[3], box[1], box[3]};
            // Despite their names, maxx and maxy track the smallest coordinates and start at 1e18,
            // while minx and miny track the largest, so the result is [min x, min y, max x, max
            // y].
            float maxx = 1e18f, maxy = 1e18f, minx = -1e18f, miny = -1e18f;

            for (var i = 0; i < 4; i++)
            {
                float x, y;
                x = x1[i]; y = y1[i];
                TransDot(ctm, ref x, ref y);
                if (x < maxx)
                    maxx = x;
                if (y < maxy)
                    maxy = y;
                if (x > minx)
                    minx = x;
                if (y > miny)
                    miny = y;
            }
            return new[] {maxx, maxy, minx, miny};
        }
    }
}
