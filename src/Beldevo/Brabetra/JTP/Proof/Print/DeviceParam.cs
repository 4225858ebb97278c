/*
 * Holds the proofing device's print settings, which are read from the step context by other
 * plugins. The summary above says the module that sets them must run last, because earlier
 * parameter tables get overwritten.
 */
using System;

using Beldevo.Utils;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// 报警等参数启动模块放在上下文的输入参数表1
    /// 但是由于工作流Execs上面的参数表会被前面的覆盖，所以，
    /// 必须最后才调用报警启动模块！！！
    /// </summary>
    [Serializable]
    public struct DeviceParam
    {
        public float[] ResInfo;
        public float[] MeidaInfo;           //纸张大小，如果是MX的设备，需要最小保证3955，因为代码里面把小于3955的Page_Size设置为3955（今后应由合作伙伴模块管理）
        public bool FitToPage;              //作废
        public bool DisableOutPaper;
        public int nPaperSizeIndex;         //报警模块设置
        public ColorMode ColorModeinfo;     //报警模块设置
        public int RenderIntent;
        public int RetainBlack;
        public float[] fWhitePointOffset;
        public string ColorPackPath;        //描述文件,用于BMP打印
        public string strCenterAcross;      //居中模式,用于BMP打印 参考值：0:左上，1:左下，2:左中，3:右上（默认）
        public float[] fBlank;              //落纸偏移
        public string ColorToneCurve;
        public int BlueProof;               //hp2机器的两个参数，合作版放到打印机的XML配置
        public int CoatedProof;             //hp2机器的两个参数，合作版放到打印机的XML配置
        public bool bCombine;               //精准多纸打样 参数
        public float[] fSplitGap;           //off-screen-render filter用，拆拼版帐的间距
        public int FMScreenType_ScreenMode;	//FM高光，0为默认的，1为Screen 30um，2为Screen 20um, 放到Track上相应的文件
        /// <summary>
        /// 实际打印幅面大小，单位为mm
        /// </summary>
        public float[] PrintAreaMM
        {
            // Subtracts each blank offset, converted from points by Point2MM, from the media size.
            // For example, a zero fBlank leaves the result equal to MeidaInfo[0] and MeidaInfo[1].
            // Both arrays need at least two entries.
            get { return new float[] { MeidaInfo[0] - fBlank[0].Point2MM(), MeidaInfo[1] - fBlank[1].Point2MM() }; }
        }
    }
}
