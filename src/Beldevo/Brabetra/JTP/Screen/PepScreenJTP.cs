/*
 * Adds a RIP slave for one host. A remote COM host is started just long enough to read the setup
 * directory, then shut down. A slave is then added to the resource cluster, and its module path
 * points at PDFRIP.dll under that directory.
 */
using System;
using System.Runtime.InteropServices;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.Screen
{
    [Guid("CD477083-70E9-4597-8C18-596B83FE1814"),ComVisible(true)]
    public class PepScreenJTP : Beldevo.Brabetra.JTP.Screen.ScreenJTP
    {
        protected override void AddSlave(string host)
        {
            base.MachineName = host;

            IComHost rdHost = COMActivator.CreateExeHost(host);
            IClrHost clrHost = COMActivator.CLRHost(rdHost);

            string strDir = (string)clrHost.HostSvc("GetBrabetraParam", null, "PrinterJtp_SetupDir");
            // The remote host is needed only for the directory lookup, so it is shut down before
            // the slave is built.
            rdHost.Shutdown();

            // For example, a strDir of "C:\Setup" gives "C:\Setup\PepRip\bin\PDFRIP.dll".
            string PepRip = strDir + "\\PepRip\\bin\\PDFRIP.dll";

            var cluster = PluginHelper.Request<Beldevo.Workflow.Resource.IResCluster>(Slave);
            // The delegate fills in the RipInstIA passed to it, and the NoIdle setting gives it a
            // zero idle time.
            cluster.Add(NewSlave(delegate(RipInstIA res)
            {
                if (ServerConfig.ValueBool("NoIdle"))
                {
                    res.IdleTime = new TimeSpan(0);
                }

                res.Host = host;
                res.DongleID = this.DongleID;
                res.ModuleName = PepRip;
                res.ActiveCMS = CMSModule.TYWF;
            }));

        }


    }
}
