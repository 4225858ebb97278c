// Stand-in for the native MixCom engine (Beldevo.MixCom COM interop): the ink-saver ICC
// generator. It accepts the call, reports progress and answers success; it makes no profiles.
using System;
using System.Runtime.InteropServices;

namespace Beldevo.MixCom
{
    public interface IProgressCallBack
    {
        void ProgressCallBack(int nProgress);
    }

    public struct _t_InkSaverParameter
    {
        public int nTotalInkLimit;
        public int nBlackInkLimit;
        public int nBlackInkStartPoint;
        public int nChromaZone;
        public int nBlackInkGenerationLevel;
        public int nChromaReplaceLevel;
        public int nRGBCMYKLinkRenderIntentType;
        public int nCMYKCMYKLinkRenderIntentType;
        public int nCMYKOneColorHold;
        public int nCMYKTwoColorHold;
        public int nCMYKThreeColorHold;
        public int nCMYKSolidDensityHold;
        public int nRGBBlackColorHold;
        public string bstrInputCMYKProfileName;
        public string bstrInputRGBProfileName;
        public string bstrInputDesProfileName;
        public string bstrOutputCMYKProfileName;
        public string bstrOutputRGBProfileName;
        public string bstrOutputDesProfileName;
        public string bstrOutputCMYKCMYKLinkName;
        public string bstrOutputRGBCMYKLinkName;
        public IProgressCallBack pProgressCallBack;
    }

    public interface IMixComObj
    {
        void BeldevoInkSaverMake(_t_InkSaverParameter param, ref int result);
    }

    [ComVisible(true)]
    [Guid("3F2C8B1E-6D4A-4E2B-9C71-5A0D8E4B2F13")]
    public class CMixComObjClass : IMixComObj
    {
        public void BeldevoInkSaverMake(_t_InkSaverParameter param, ref int result)
        {
            if (param.pProgressCallBack != null)
                param.pProgressCallBack.ProgressCallBack(100);
            result = 0;
        }
    }
}
