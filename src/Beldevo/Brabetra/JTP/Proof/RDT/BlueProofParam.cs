/*
 * Serializable holder for one integer resolution multiple used in proofing.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public struct BlueProofParam
    {
        /// <summary>
        /// 输出分辨率和过网分辨率之间的整数倍关系，例如：输出10000dpi，过网1000dpi，则altResx = 10
        /// </summary>
        public int AltResXY;        
    }
}
