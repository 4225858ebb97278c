using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport
{
    /// <summary>
    /// 节墨报告的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string IDS_CONTAIN_RGB { get { return ResourceManager.GetString("IDS_CONTAIN_RGB", Culture); } }
        internal static string IDS_InkCalFail { get { return ResourceManager.GetString("IDS_InkCalFail", Culture); } }
        internal static string IDS_InkCalOK { get { return ResourceManager.GetString("IDS_InkCalOK", Culture); } }
        internal static string IDS_InkProcess { get { return ResourceManager.GetString("IDS_InkProcess", Culture); } }
        internal static string IDS_JobWithoutSaveInk { get { return ResourceManager.GetString("IDS_JobWithoutSaveInk", Culture); } }
        internal static string IDS_NoColor { get { return ResourceManager.GetString("IDS_NoColor", Culture); } }
        internal static string IDS_NoDowFile { get { return ResourceManager.GetString("IDS_NoDowFile", Culture); } }
        internal static string IDS_NoMarkFile { get { return ResourceManager.GetString("IDS_NoMarkFile", Culture); } }
        internal static string IDS_RIP { get { return ResourceManager.GetString("IDS_RIP", Culture); } }
        internal static string IDS_RIPERROR { get { return ResourceManager.GetString("IDS_RIPERROR", Culture); } }
        internal static string IDS_RipProcessError { get { return ResourceManager.GetString("IDS_RipProcessError", Culture); } }
        internal static string IDS_SaveDataFail { get { return ResourceManager.GetString("IDS_SaveDataFail", Culture); } }
        internal static string IDS_SaveDataOK { get { return ResourceManager.GetString("IDS_SaveDataOK", Culture); } }
        internal static string IDS_SetTicketError { get { return ResourceManager.GetString("IDS_SetTicketError", Culture); } }
        internal static string IDS_TicketNoExist { get { return ResourceManager.GetString("IDS_TicketNoExist", Culture); } }
        internal static string Param_Error { get { return ResourceManager.GetString("Param_Error", Culture); } }
        internal static string RIP { get { return ResourceManager.GetString("RIP", Culture); } }
        internal static string Running_On { get { return ResourceManager.GetString("Running_On", Culture); } }
    }
}
