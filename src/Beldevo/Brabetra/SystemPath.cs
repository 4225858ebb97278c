/*
 * Implements ISystemPath by forwarding each member. Config returns the shared ConfigSet instance,
 * and every path member reads from SolvoVio: JobAliasPath and JobPath through its static methods,
 * and the rest through SolvoVio.Instance.
 */
using Beldevo.Brabetra;

namespace Beldevo.Brabetra
{
    class SystemPath : ISystemPath
    {
        public IConfigSet Config
        {
            get { return ConfigSet.Instance; }
        }

        public string JobAlias { get { return SolvoVio.Instance.JobAlias; } }

        public string JobAliasPath(string jobName)
        {
            return SolvoVio.JobAliasPath(jobName);
        }

        public string JobPath(int JobID)
        {
            return SolvoVio.JobPath(JobID);
        }

        public string JobRoot { get { return SolvoVio.Instance.JobRoot; } }

        public string ServerRoot { get { return SolvoVio.Instance.ServerRoot; } }

        public string UploadPath(string user)
        {
            return SolvoVio.Instance.UploadPath(user);
        }

        public string UploadRoot { get { return SolvoVio.Instance.UploadRoot; } }
    }
}
