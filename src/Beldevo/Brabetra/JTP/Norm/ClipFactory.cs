

namespace Beldevo.Brabetra.JTP.Norm
{
    public enum ClipType
    {
        LeftNormal = 0,         //正常剪切
        LeftFirstMax = 1,       //报纸头版剪切 左首版
        LeftFirstNoClip = 2,    //左首版不剪

        RightNormal = 3,        //正常剪切
        RightSecondMax = 4,     //报纸尾版剪切 右末页
        RightFirstNoClip = 5,   //右首版不剪
    }
}
