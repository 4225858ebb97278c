/*
 * Reachability helpers. The first pings a host with a short timeout, the second compares a machine
 * name with the local one, and the third checks that a directory exists, bounding the check to
 * half a second by running it on a worker thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Threading;

namespace Beldevo.Brabetra.Util
{
    public static class Verify
    {
        public static bool IsHostReady(string serverName)
        {
            int timeout = 5;

            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of data to be transmitted.
            string destinationAddress = serverName;
            string data = "Hello World";
            byte[] buffer = Encoding.ASCII.GetBytes(data);

            // Wait 5 milliseconds for a reply.
            PingReply reply = pingSender.Send(destinationAddress, timeout, buffer, options);
            return reply.Status == IPStatus.Success;
        }

        public static bool isRemoteJTP(string MachineName)
        {
            // The comparison ignores case and is true only when the names differ, so "HOST" and
            // "host" count as local.
            return string.Compare(MachineName, Environment.MachineName, true) != 0;
        }

        // 判断共享文件夹是否存在
        public static bool netPathExists(string path)
        {
            bool exists = true;
            Thread t = new Thread(delegate()
            {
                exists = System.IO.Directory.Exists(path);
            });
            t.Start();
            // Waits up to 500 ms for the worker. On timeout the result is forced to false,
            // whatever the worker later finds.
            bool isNotTimeOut = t.Join(1000 / 2);//超时时间0.5秒，单位毫秒
            if (!isNotTimeOut)
            {
                exists = false;
                t.Abort();
            }
            return exists;
        }
    }
}
