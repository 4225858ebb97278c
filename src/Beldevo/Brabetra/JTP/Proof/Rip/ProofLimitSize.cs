/*
 * Limits a proof's bounding box. The RIP and RDT subclasses each hand a copy of the box to the
 * operation through its ISurfaceBoxNotify interface and return that copy. The RIP subclass calls
 * ReportBBox2 and the RDT subclass calls ReportBBox. LevelSize rounds a changed box width up to
 * one of two fixed widths.
 */
using System;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Rip {
    public abstract class ProofLimitSize {
        public abstract LimitType Type();
        public abstract float[] LimitSize( IOper oper, float[] box );
        /// <summary>
        /// Boxes are [x0, y0, x1, y1]. If the right edge moved, a width below the first size is
        /// raised to it, and a width below the second size is raised to that. For example, width
        /// 1000 becomes 1224.5669, width 1500 becomes 1729.1339, and wider boxes stay as they are.
        /// The afterBox array itself is modified and returned.
        /// </summary>
        public float[] LevelSize( float[] beforeBox, float[] afterBox ) {
            var after = afterBox;
            var width = after[ 2 ] - after[ 0 ];
            if( Math.Abs( beforeBox[ 2 ] - afterBox[ 2 ] ) > float.Epsilon ) {
                if( width < Sizes[ 0 ] ) {
                    after[ 2 ] = after[ 0 ] + Sizes[ 0 ];
                }
                else if( width < Sizes[ 1 ] ) {
                    after[ 2 ] = after[ 0 ] + Sizes[ 1 ];
                }
            }
            return after;
        }
        protected ProofLimitSize() {
        }

        private static readonly float[] Sizes = { 1224.5669f, 1729.1339f };
    }

    public class RIPProofLimitSize : ProofLimitSize {
        #region ProofLimitSize 成员

        public override LimitType Type() {
            return LimitType.RIPProof;
        }

        public override float[] LimitSize( IOper oper, float[] box ) {
            var notify = ( ISurfaceBoxNotify )oper;
            // The notify call works on a clone, so the caller's box is left unchanged.
            var nbox = ( float[] )box.Clone();
            notify.ReportBBox2( nbox );
            return nbox;
        }

        #endregion
    }

    public class RDTProofLimitSize : ProofLimitSize {
        #region ProofLimitSize 成员

        public override LimitType Type() {
            return LimitType.RDTProof;
        }

        public override float[] LimitSize( IOper oper, float[] box ) {
            var notify = ( ISurfaceBoxNotify )oper;
            var nbox = ( float[] )box.Clone();
            notify.ReportBBox( nbox );
            return nbox;
        }

        #endregion
    }
}
