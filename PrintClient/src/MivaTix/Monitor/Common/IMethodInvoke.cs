namespace MivaTix.Monitor.Common
{
    /// <summary>
    /// A Monitor plug-in: the Monitor calls a method of the plug-in by name
    /// </summary>
    public interface IMethodInvoke
    {
        void Excute(string methodName, object[] parameters);
    }
}
