using System.Runtime.InteropServices;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Client.Handler
{
    public class CheckEncryptProcess
    {
        int nRet = 0;
        [DllImport("CheckJoitAndPageCut.dll")]
        public static extern int CheckSomeEncryptInfo();
        public int GetEncryptInfo()
        {
            nRet = CheckSomeEncryptInfo();
            return nRet;
        }
    }

    [RequestType(typeof(CheckEncryptRequest))]
    class CheckEncryptHandler : RequestHandler<CheckEncryptRequest, RetCheckEncrypt>
    {
        public override RetCheckEncrypt Process(CheckEncryptRequest msg)
        {
            CheckEncryptProcess obj = new CheckEncryptProcess();
            return new RetCheckEncrypt() { ID = obj.GetEncryptInfo() };
        }
    }
}
