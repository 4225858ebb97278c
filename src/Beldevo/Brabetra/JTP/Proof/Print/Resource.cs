using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    /// <summary>
    /// 打样与打印 JTP(ProofIJP)的字符串(Resource.resx)
    /// </summary>
    public class Resource
    {
        private static ResourceManager _resourceMan;

        internal Resource()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceMan == null)
                    _resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.Proof.Print.Resource", typeof(Resource).Assembly);
                return _resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        static string Get(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        internal static string ColorSolution { get { return Get("ColorSolution"); } }
        internal static string CopyMsg { get { return Get("CopyMsg"); } }
        internal static string DeviceName { get { return Get("DeviceName"); } }
        internal static string GetPrinterParamFail { get { return Get("GetPrinterParamFail"); } }
        internal static string InternalError { get { return Get("InternalError"); } }
        internal static string InterpretFail { get { return Get("InterpretFail"); } }
        internal static string JobName { get { return Get("JobName"); } }
        internal static string NoProofLineOut { get { return Get("NoProofLineOut"); } }
        internal static string OverMedia { get { return Get("OverMedia"); } }
        internal static string OverlapMsg { get { return Get("OverlapMsg"); } }
        internal static string Print { get { return Get("Print"); } }
        internal static string PrintEnd { get { return Get("PrintEnd"); } }
        internal static string PrintFail { get { return Get("PrintFail"); } }
        internal static string PrintStart { get { return Get("PrintStart"); } }
        internal static string PrintTime { get { return Get("PrintTime"); } }
        internal static string PrintingMsg { get { return Get("PrintingMsg"); } }
        internal static string Proof { get { return Get("Proof"); } }
        internal static string ReplicateCopy { get { return Get("ReplicateCopy"); } }
        internal static string Running_On { get { return Get("Running_On"); } }
        internal static string Solution_Error { get { return Get("Solution_Error"); } }
        internal static string SpotMsg { get { return Get("SpotMsg"); } }
        internal static string TuneCurve { get { return Get("TuneCurve"); } }
    }
}

namespace Beldevo.Brabetra.JTP.Proof
{
    /// <summary>
    /// 打样 JTP 所在命名空间看到的同一组字符串
    /// </summary>
    public class Resource : Print.Resource
    {
    }
}

namespace Beldevo.Brabetra.JTP.Print
{
    /// <summary>
    /// 打印 JTP 所在命名空间看到的同一组字符串
    /// </summary>
    public class Resource : Proof.Print.Resource
    {
    }
}
