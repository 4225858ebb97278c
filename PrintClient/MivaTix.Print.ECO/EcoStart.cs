using System;

namespace MivaTix.Print.ECO
{
    /// <summary>
    /// Start of the eCO print program (FenneTec.Program)
    /// </summary>
    internal static class EcoStart
    {
        [STAThread]
        private static void Main(string[] args)
        {
            FenneTec.Program.Main(args);
        }
    }
}
