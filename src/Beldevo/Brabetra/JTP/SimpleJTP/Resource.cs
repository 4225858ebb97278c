using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 简单过程框架的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Abort_Timeout
        {
            get { return ResourceManager.GetString("Abort_Timeout", Culture); }
        }

        internal static string File_NoExist
        {
            get { return ResourceManager.GetString("File_NoExist", Culture); }
        }

        internal static string File_NotPDF
        {
            get { return ResourceManager.GetString("File_NotPDF", Culture); }
        }

        internal static string InternalError
        {
            get { return ResourceManager.GetString("InternalError", Culture); }
        }

        internal static string MergeFace_Err
        {
            get { return ResourceManager.GetString("MergeFace_Err", Culture); }
        }

        internal static string MergeSheet_Err
        {
            get { return ResourceManager.GetString("MergeSheet_Err", Culture); }
        }

        internal static string Preview_Fail
        {
            get { return ResourceManager.GetString("Preview_Fail", Culture); }
        }

        internal static string Time_Out
        {
            get { return ResourceManager.GetString("Time_Out", Culture); }
        }
    }
}
