using System.Configuration.Install;

namespace MivaTix.Monitor.InstallComponent
{
    /// <summary>
    /// Installer component the print forms carry (its AfterInstall is wired by the designer)
    /// </summary>
    public class MyInstaller : Installer
    {
    }
}
