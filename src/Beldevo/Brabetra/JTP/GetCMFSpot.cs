/*
 * Returns the comma-separated list that an out-of-process COM component produces for a named file
 * in a per-JTP folder on the local machine's share. Each result is cached in a static dictionary
 * keyed by the full file path.
 */
using System;
using System.Collections.Generic;
using Beldevo.Interop;
using CMFInfoCom.Interop;
using System.IO;

namespace Beldevo.Brabetra.JTP
{
    public class GetCMFSpot
    {
        public static IDictionary<string, string[]> dictSpot = new Dictionary<string, string[]>();

        public static string[] getCMFSpots(string name, uint jtpID)
        {
            IComHost host = COMActivator.CreateExeHost();
            String[] ret = new string[0];
            try
            {
                string machine = @"\\" + Environment.MachineName;
                string spotPath = machine + @"\Elecroc\Resources\Proof2\ColorCorrection\" + jtpID;
                string tempPath = machine + @"\Elecroc\Resources\TEMP\";
                string spotFile = Path.Combine(spotPath, name);

                // A cache hit returns before the COM component is used, although the host has
                // already been created and is still shut down in finally.
                if(dictSpot.TryGetValue(spotFile,out ret))
                    return ret;

                IFun cmfInfo = COMActivator.HostCOM<FunClass>(host);
                cmfInfo.Init(tempPath);
                // Any exception from here on yields an empty array and caches nothing.
                object spot = cmfInfo.ColorDecode_GetSpotColor_Name(spotFile);
                ret = spot.ToString().Split(',');
                dictSpot.Add(spotFile, ret);
                return ret;
            }
            catch { return new string[0]; }
            finally
            {
                if (host != null)
                {
                    try
                    {
                        IComHostRun run = host as IComHostRun;
                        run.ForceExit(2);
                        host = null;
                    }
                    catch { }
                }
            }
        }
    }
}
