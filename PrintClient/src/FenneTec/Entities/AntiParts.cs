namespace FenneTec.Entities
{
    /// <summary>
    /// Where a bill's encrypted content lies (host and path) and its access
    /// </summary>
    public class Ftp
    {
        public string User;
        public string FtpHost;
        public string FtpPort;
        public string Password;
        public string AntiPdf;
    }

    public class BgCopy : BasePdfMessage
    {
    }

    public class Comp : BasePdfMessage
    {
    }

    public class CompSign : BasePdfMessage
    {
    }

    public class Ccpit : BasePdfMessage
    {
    }

    public class CcpitSign : BasePdfMessage
    {
    }

    public class Cancel : BasePdfMessage
    {
    }

    public class QrCodeSecond : BasePdfMessage
    {
    }

    public class Issu : BasePdfMessage
    {
    }
}
