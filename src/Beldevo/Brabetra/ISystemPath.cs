/*
 * Declares root folders and a configuration set, plus methods that build an upload path from a
 * user name, a job path from a job ID and an alias path from a job name.
 */
using Beldevo.Interop;

namespace Beldevo.Brabetra
{
    public interface ISystemPath
    {
        //server路径
        string ServerRoot { get; }

        //上传文件夹路径
        string UploadRoot { get; }

        //Job路径
        string JobRoot { get; }

        //Job别名路径
        string JobAlias { get; }

        IConfigSet Config { get; }

        string UploadPath(string user);

        string JobPath(int JobID);

        string JobAliasPath(string jobName);
    }
}
