/*
 * Bundles a job id, a node id, a name pattern, a subdirectory and several option settings into one
 * value type. Each on/off option is held as a string and paired with a string field that holds its
 * value.
 */
namespace Beldevo.Brabetra
{
    struct OutputHFParam
    {
        public int JobID;
        public int NodeID;
        public string Pattern;
        public string SubDir;
        public string bUseExternRule;
        public string NameRuleFile;
        public string bAutoDelete;
        public string bMoveToPath;
        public string MoveToPath;
        public string bOverTimeSubmit;
        public string OverTimeValue;
        public string bPlateNumSubmit;
        public string PlateNumValue;
        /// <summary>
        /// Assigns by position, and the parameter names differ from the fields: for example,
        /// externRule fills NameRuleFile and numValue fills PlateNumValue.
        /// </summary>
        public OutputHFParam(int jobID, int nodeID, string pattern, string subDir, string bUseExtern, string externRule,
            string autoDelete, string autoMove, string moveToPath, string timeSub,
            string timeValue, string plateSub, string numValue)
        {
            JobID = jobID;
            NodeID = nodeID;
            Pattern = pattern;
            SubDir = subDir;
            bUseExternRule = bUseExtern;
            NameRuleFile = externRule;
            bAutoDelete = autoDelete;
            bMoveToPath = autoMove;
            MoveToPath = moveToPath;
            bOverTimeSubmit = timeSub;
            OverTimeValue = timeValue;
            bPlateNumSubmit = plateSub;
            PlateNumValue = numValue;
        }
    }
}
