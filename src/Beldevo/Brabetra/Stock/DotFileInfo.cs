/*
 * Serializable detail record for a dot file: the process it came from, screening and curve
 * settings, spot color values and hot-folder origin. Only DataMember properties are serialized;
 * SpotCMYK and IsFromHotfolder are computed on read.
 */
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;
using System.Globalization;

namespace Beldevo.Brabetra.Stock
{
    [DataContract]
    public class DotFileInfo : ResDetail
    {
        public DotFileInfo()
        {
            // Empty strings make IsFromHotfolder start as false; JobName is left null.
            CIPName = string.Empty;
            HotFolderName = string.Empty;
            HotFolderNodeID = string.Empty;
            JobType = string.Empty;
        }

        [DataMember]
        public int ProcID { get; set; }

        [DataMember]
        public ScreenParam Screen { get; set; }

        [DataMember]
        public CurveSetInfo curves { get; set; }

        [DataMember]
        public string SurfaceName { get; set; }

        [DataMember]
        public float[] SpotVal { get; set; }

        public string SpotCMYK
        {
            // Needs SpotVal to be set. The values are joined with spaces in invariant culture, so
            // {0.5, 1, 0, 0} gives "0.5 1 0 0" whatever the machine's locale.
            get { return string.Join(" ", SpotVal.Select(f => f.ToString(CultureInfo.InvariantCulture)).ToArray()); }
        }

        [DataMember]
        public string CIPName { get; set; }

        [DataMember]
        public string HotFolderName { get; set; }

        [DataMember]
        public string HotFolderNodeID { get; set; }

        [DataMember]
        public string JobName { get; set; }

        [DataMember]
        public string JobType { get; set; }

        public bool IsFromHotfolder { get { return !string.IsNullOrEmpty(HotFolderName); } }
    }
}
