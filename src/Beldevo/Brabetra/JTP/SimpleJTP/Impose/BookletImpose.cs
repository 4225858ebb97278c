namespace Beldevo.Brabetra.JTP.SimpleJTP.Impose
{
    public class BookletImpose
    {
        public bool Initial(string machineName)
        {
            return true;
        }

        public int Run(string jdfPath, string jobPath, string templatePath, int jobID, int nodeID, int nodeRowID, float paperWidth, float paperHeight)
        {
            return 0;
        }
    }
}
