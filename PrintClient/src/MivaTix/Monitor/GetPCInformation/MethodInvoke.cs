/*
 * Routes a method name to its handler. Only "CheckMac" is recognised, and it passes the parameter
 * array to LoginFun.CheckMac; any other name does nothing.
 */
using System.Windows.Forms;
using System.Threading;
using MivaTix.Monitor.Common;

namespace MivaTix.Monitor.GetPCInformation
{
    public class MethodInvoke : IMethodInvoke
    {
        public void Excute(string methodName, object[] parameters)
        {
            switch (methodName)
            {
                case "CheckMac":
                    LoginFun.CheckMac(parameters);

                    break;
            }
        }

    }
}
