using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// 预飞 JTP 的本地化字符串(Resource.resx): 运行报告、预飞报告的中文转换、引擎错误码
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.Preflight.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string BeldevoPreflightVersion
        {
            get { return ResourceManager.GetString("BeldevoPreflightVersion", Culture); }
        }

        internal static string DestinationFile
        {
            get { return ResourceManager.GetString("DestinationFile", Culture); }
        }

        internal static string ERRORREPORT
        {
            get { return ResourceManager.GetString("ERRORREPORT", Culture); }
        }

        internal static string FFFF1001
        {
            get { return ResourceManager.GetString("FFFF1001", Culture); }
        }

        internal static string FFFF1002
        {
            get { return ResourceManager.GetString("FFFF1002", Culture); }
        }

        internal static string FFFF1003
        {
            get { return ResourceManager.GetString("FFFF1003", Culture); }
        }

        internal static string FFFF1004
        {
            get { return ResourceManager.GetString("FFFF1004", Culture); }
        }

        internal static string FFFF1005
        {
            get { return ResourceManager.GetString("FFFF1005", Culture); }
        }

        internal static string FFFF1006
        {
            get { return ResourceManager.GetString("FFFF1006", Culture); }
        }

        internal static string FFFF1007
        {
            get { return ResourceManager.GetString("FFFF1007", Culture); }
        }

        internal static string FFFF1008
        {
            get { return ResourceManager.GetString("FFFF1008", Culture); }
        }

        internal static string FFFF1009
        {
            get { return ResourceManager.GetString("FFFF1009", Culture); }
        }

        internal static string FFFF100A
        {
            get { return ResourceManager.GetString("FFFF100A", Culture); }
        }

        internal static string FFFF100B
        {
            get { return ResourceManager.GetString("FFFF100B", Culture); }
        }

        internal static string FFFF100C
        {
            get { return ResourceManager.GetString("FFFF100C", Culture); }
        }

        internal static string FFFF100D
        {
            get { return ResourceManager.GetString("FFFF100D", Culture); }
        }

        internal static string FFFF100E
        {
            get { return ResourceManager.GetString("FFFF100E", Culture); }
        }

        internal static string FFFF100F
        {
            get { return ResourceManager.GetString("FFFF100F", Culture); }
        }

        internal static string FFFF1010
        {
            get { return ResourceManager.GetString("FFFF1010", Culture); }
        }

        internal static string FFFF1011
        {
            get { return ResourceManager.GetString("FFFF1011", Culture); }
        }

        internal static string FFFF1012
        {
            get { return ResourceManager.GetString("FFFF1012", Culture); }
        }

        internal static string FFFF1013
        {
            get { return ResourceManager.GetString("FFFF1013", Culture); }
        }

        internal static string FFFF1014
        {
            get { return ResourceManager.GetString("FFFF1014", Culture); }
        }

        internal static string FFFF1015
        {
            get { return ResourceManager.GetString("FFFF1015", Culture); }
        }

        internal static string FFFF1016
        {
            get { return ResourceManager.GetString("FFFF1016", Culture); }
        }

        internal static string FFFF1017
        {
            get { return ResourceManager.GetString("FFFF1017", Culture); }
        }

        internal static string FFFF1018
        {
            get { return ResourceManager.GetString("FFFF1018", Culture); }
        }

        internal static string FFFF1019
        {
            get { return ResourceManager.GetString("FFFF1019", Culture); }
        }

        internal static string FFFF101A
        {
            get { return ResourceManager.GetString("FFFF101A", Culture); }
        }

        internal static string FFFF101B
        {
            get { return ResourceManager.GetString("FFFF101B", Culture); }
        }

        internal static string FFFF101C
        {
            get { return ResourceManager.GetString("FFFF101C", Culture); }
        }

        internal static string FFFF101D
        {
            get { return ResourceManager.GetString("FFFF101D", Culture); }
        }

        internal static string FFFF1021
        {
            get { return ResourceManager.GetString("FFFF1021", Culture); }
        }

        internal static string FFFF1022
        {
            get { return ResourceManager.GetString("FFFF1022", Culture); }
        }

        internal static string FFFF1023
        {
            get { return ResourceManager.GetString("FFFF1023", Culture); }
        }

        internal static string FFFF2001
        {
            get { return ResourceManager.GetString("FFFF2001", Culture); }
        }

        internal static string FFFF2002
        {
            get { return ResourceManager.GetString("FFFF2002", Culture); }
        }

        internal static string FFFF2003
        {
            get { return ResourceManager.GetString("FFFF2003", Culture); }
        }

        internal static string FFFF2004
        {
            get { return ResourceManager.GetString("FFFF2004", Culture); }
        }

        internal static string FFFF2005
        {
            get { return ResourceManager.GetString("FFFF2005", Culture); }
        }

        internal static string FFFF2006
        {
            get { return ResourceManager.GetString("FFFF2006", Culture); }
        }

        internal static string FFFF2007
        {
            get { return ResourceManager.GetString("FFFF2007", Culture); }
        }

        internal static string FFFF2008
        {
            get { return ResourceManager.GetString("FFFF2008", Culture); }
        }

        internal static string FFFF2009
        {
            get { return ResourceManager.GetString("FFFF2009", Culture); }
        }

        internal static string FFFF200A
        {
            get { return ResourceManager.GetString("FFFF200A", Culture); }
        }

        internal static string FFFF200B
        {
            get { return ResourceManager.GetString("FFFF200B", Culture); }
        }

        internal static string FFFF200C
        {
            get { return ResourceManager.GetString("FFFF200C", Culture); }
        }

        internal static string FFFF200D
        {
            get { return ResourceManager.GetString("FFFF200D", Culture); }
        }

        internal static string FFFF200E
        {
            get { return ResourceManager.GetString("FFFF200E", Culture); }
        }

        internal static string FFFF200F
        {
            get { return ResourceManager.GetString("FFFF200F", Culture); }
        }

        internal static string FFFF2010
        {
            get { return ResourceManager.GetString("FFFF2010", Culture); }
        }

        internal static string FFFF2011
        {
            get { return ResourceManager.GetString("FFFF2011", Culture); }
        }

        internal static string FFFF2012
        {
            get { return ResourceManager.GetString("FFFF2012", Culture); }
        }

        internal static string FFFF2013
        {
            get { return ResourceManager.GetString("FFFF2013", Culture); }
        }

        internal static string FFFF7513
        {
            get { return ResourceManager.GetString("FFFF7513", Culture); }
        }

        internal static string Fontused
        {
            get { return ResourceManager.GetString("Fontused", Culture); }
        }

        internal static string IDS_NOPATH
        {
            get { return ResourceManager.GetString("IDS_NOPATH", Culture); }
        }

        internal static string Param_Error
        {
            get { return ResourceManager.GetString("Param_Error", Culture); }
        }

        internal static string Preflight_Fail
        {
            get { return ResourceManager.GetString("Preflight_Fail", Culture); }
        }

        internal static string Preflight_SUC
        {
            get { return ResourceManager.GetString("Preflight_SUC", Culture); }
        }

        internal static string ProcessorName
        {
            get { return ResourceManager.GetString("ProcessorName", Culture); }
        }

        internal static string Running_On
        {
            get { return ResourceManager.GetString("Running_On", Culture); }
        }

        internal static string START
        {
            get { return ResourceManager.GetString("START", Culture); }
        }

        internal static string WARNREPORT
        {
            get { return ResourceManager.GetString("WARNREPORT", Culture); }
        }

        internal static string XML_ACTUALSEPNUM
        {
            get { return ResourceManager.GetString("XML_ACTUALSEPNUM", Culture); }
        }

        internal static string XML_ALTCOLORSPACE
        {
            get { return ResourceManager.GetString("XML_ALTCOLORSPACE", Culture); }
        }

        internal static string XML_AMBSPOT
        {
            get { return ResourceManager.GetString("XML_AMBSPOT", Culture); }
        }

        internal static string XML_ASCII
        {
            get { return ResourceManager.GetString("XML_ASCII", Culture); }
        }

        internal static string XML_BASECOLOESPACE
        {
            get { return ResourceManager.GetString("XML_BASECOLOESPACE", Culture); }
        }

        internal static string XML_BINARY
        {
            get { return ResourceManager.GetString("XML_BINARY", Culture); }
        }

        internal static string XML_CONTAIN_BLANK
        {
            get { return ResourceManager.GetString("XML_CONTAIN_BLANK", Culture); }
        }

        internal static string XML_CONTAIN_LAYERS
        {
            get { return ResourceManager.GetString("XML_CONTAIN_LAYERS", Culture); }
        }

        internal static string XML_CONTAIN_PATTERNFILL
        {
            get { return ResourceManager.GetString("XML_CONTAIN_PATTERNFILL", Culture); }
        }

        internal static string XML_CONTAIN_SMOOTHSHADING
        {
            get { return ResourceManager.GetString("XML_CONTAIN_SMOOTHSHADING", Culture); }
        }

        internal static string XML_CONTAIN_TRANSPARENTELEMENT
        {
            get { return ResourceManager.GetString("XML_CONTAIN_TRANSPARENTELEMENT", Culture); }
        }

        internal static string XML_FALSE
        {
            get { return ResourceManager.GetString("XML_FALSE", Culture); }
        }

        internal static string XML_FONTNAME
        {
            get { return ResourceManager.GetString("XML_FONTNAME", Culture); }
        }

        internal static string XML_IMAGEINFO
        {
            get { return ResourceManager.GetString("XML_IMAGEINFO", Culture); }
        }

        internal static string XML_LINEWEIGHT
        {
            get { return ResourceManager.GetString("XML_LINEWEIGHT", Culture); }
        }

        internal static string XML_MAXINKCOVERAGE
        {
            get { return ResourceManager.GetString("XML_MAXINKCOVERAGE", Culture); }
        }

        internal static string XML_MAXNODES
        {
            get { return ResourceManager.GetString("XML_MAXNODES", Culture); }
        }

        internal static string XML_MINLINEWEIGHT
        {
            get { return ResourceManager.GetString("XML_MINLINEWEIGHT", Culture); }
        }

        internal static string XML_MINTEXTSIZE
        {
            get { return ResourceManager.GetString("XML_MINTEXTSIZE", Culture); }
        }

        internal static string XML_mm
        {
            get { return ResourceManager.GetString("XML_mm", Culture); }
        }

        internal static string XML_NONE
        {
            get { return ResourceManager.GetString("XML_NONE", Culture); }
        }

        internal static string XML_NOUSEDICC
        {
            get { return ResourceManager.GetString("XML_NOUSEDICC", Culture); }
        }

        internal static string XML_OVERPRINTEDSPOTFILLS
        {
            get { return ResourceManager.GetString("XML_OVERPRINTEDSPOTFILLS", Culture); }
        }

        internal static string XML_PAGEBOX
        {
            get { return ResourceManager.GetString("XML_PAGEBOX", Culture); }
        }

        internal static string XML_PAGESIZE
        {
            get { return ResourceManager.GetString("XML_PAGESIZE", Culture); }
        }

        internal static string XML_POINT
        {
            get { return ResourceManager.GetString("XML_POINT", Culture); }
        }

        internal static string XML_RI
        {
            get { return ResourceManager.GetString("XML_RI", Culture); }
        }

        internal static string XML_SEPNUM
        {
            get { return ResourceManager.GetString("XML_SEPNUM", Culture); }
        }

        internal static string XML_SPOTNAME
        {
            get { return ResourceManager.GetString("XML_SPOTNAME", Culture); }
        }

        internal static string XML_TEXTSIZE
        {
            get { return ResourceManager.GetString("XML_TEXTSIZE", Culture); }
        }

        internal static string XML_TRANSPARENTSPOTFILLS
        {
            get { return ResourceManager.GetString("XML_TRANSPARENTSPOTFILLS", Culture); }
        }

        internal static string XML_TRUE
        {
            get { return ResourceManager.GetString("XML_TRUE", Culture); }
        }

        internal static string XML_USED
        {
            get { return ResourceManager.GetString("XML_USED", Culture); }
        }

        internal static string XML_USEDICC
        {
            get { return ResourceManager.GetString("XML_USEDICC", Culture); }
        }
    }
}
