/*
 * Defines a request naming a parent process ID and a reply listing child processes as ProcInfo
 * records.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    #region Get Children Process
    [DataContract]
    public class GetChildrenProcesses : ClientRequest
    {
        [DataMember]
        public int ParentProcID;
    }

    [DataContract]
    public class RetChildrenProcesses : ServerReturn
    {
        [DataMember]
        public ProcInfo[] ProcInfos;
    }
    #endregion
}
