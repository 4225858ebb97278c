namespace Beldevo.Brabetra.JTP.Verify
{
    using System.Globalization;
    using System.Resources;
    using System.ComponentModel;

    /// <summary>
    /// 强类型资源类，用于查找本地化字符串。
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("Beldevo.Brabetra.JTP.Verify.Resource", typeof(Resource).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Embed_VerifyCode
        {
            get { return ResourceManager.GetString("Embed_VerifyCode", resourceCulture); }
        }

        internal static string EmbedSuccess_Param
        {
            get { return ResourceManager.GetString("EmbedSuccess_Param", resourceCulture); }
        }

        internal static string EmbedSuccess_VerifyCode
        {
            get { return ResourceManager.GetString("EmbedSuccess_VerifyCode", resourceCulture); }
        }

        internal static string GenPDF_EmbedCode
        {
            get { return ResourceManager.GetString("GenPDF_EmbedCode", resourceCulture); }
        }

        internal static string Internal_Error
        {
            get { return ResourceManager.GetString("Internal_Error", resourceCulture); }
        }

        internal static string PageEmbed_VerifyCode
        {
            get { return ResourceManager.GetString("PageEmbed_VerifyCode", resourceCulture); }
        }

        internal static string PreJPG_Fail
        {
            get { return ResourceManager.GetString("PreJPG_Fail", resourceCulture); }
        }

        internal static string Resource_zh_CN
        {
            get { return ResourceManager.GetString("Resource_zh_CN", resourceCulture); }
        }

        internal static string VerifyCode_NotOverride
        {
            get { return ResourceManager.GetString("VerifyCode_NotOverride", resourceCulture); }
        }

        internal static string VerifyCode_Override
        {
            get { return ResourceManager.GetString("VerifyCode_Override", resourceCulture); }
        }
    }
}
