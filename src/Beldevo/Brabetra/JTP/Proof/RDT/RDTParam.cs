/*
 * Serializable image conversion settings: target resolutions, a resolution-only switch, rotation,
 * zoom on each axis, smoothing, negative mode and a colour mask for pattern removal.
 */
using System;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public struct RDTParam
    {
        public float DstResX;           //X方向目标分辨率
        public float DstResY;           //Y方向目标分辨率
        public int bChangeResOnly;      //换分辨率

        public int iRotateAngle;        //旋转
        public int iZoomInX;            //X方向缩放
        public int iZoomInY;            //Y方向缩放
        public int iSmoothMode;         //平滑处理

        public int iNegtive;            //阴图
        public uint RemovePatternMask;  //去掉阴影的颜色
    }
}
