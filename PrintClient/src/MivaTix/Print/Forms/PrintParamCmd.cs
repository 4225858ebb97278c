namespace MivaTix.Print.Forms
{
    /// <summary>
    /// One print command as the web page passes it (JSON)
    /// </summary>
    public class PrintParamCmd
    {
        public string DataType { get; set; }
        public string Ver { get; set; }
        public string DocID { get; set; }
        public string Host { get; set; }
        public string CompanyID { get; set; }
        public string UserID { get; set; }
        public string PrintSrv { get; set; }
        public string DoAntiSrv { get; set; }
        public string PrintType { get; set; }
        public string CompAddPrint { get; set; }
        public string ECO { get; set; }
    }
}
