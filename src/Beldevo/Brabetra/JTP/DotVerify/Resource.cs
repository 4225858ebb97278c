using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 网点校验(DotVerify)的本地化字符串(Resource.resx): 校验结果的报告
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.DotVerify.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string PDF_NotSupported
        {
            get { return ResourceManager.GetString("PDF_NotSupported", Culture); }
        }

        internal static string VerifyCode_Lost
        {
            get { return ResourceManager.GetString("VerifyCode_Lost", Culture); }
        }

        internal static string VerifyCode_Match
        {
            get { return ResourceManager.GetString("VerifyCode_Match", Culture); }
        }

        internal static string VerifyCode_NoExist
        {
            get { return ResourceManager.GetString("VerifyCode_NoExist", Culture); }
        }

        internal static string VerifyCode_NotIntegrated
        {
            get { return ResourceManager.GetString("VerifyCode_NotIntegrated", Culture); }
        }

        internal static string VerifyCode_NotMatch
        {
            get { return ResourceManager.GetString("VerifyCode_NotMatch", Culture); }
        }

        internal static string VerifyCode_PageNoExist
        {
            get { return ResourceManager.GetString("VerifyCode_PageNoExist", Culture); }
        }
    }
}
