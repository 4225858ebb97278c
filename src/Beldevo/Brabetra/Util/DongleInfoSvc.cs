/*
 * Registers services with an extension hub and reads dongle data through a COM object. The
 * IEMPFormat factory uses the dongle's language ID to set its flag. The fetcher's two methods
 * build a pipe-separated string. After the first successful timed read, they keep the answer in
 * static fields that both methods and all instances share, and they compute later answers from
 * elapsed days without querying the dongle again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Interop;

namespace Beldevo.Brabetra.Util
{
    [ElecrocExtension]
    public class DongleInfoFetcher : ILimitTimeFetcher
    {
        /// <summary>
        /// Holds at most one entry, added only while the dictionary is empty: the time of the first
        /// successful timed read, mapped to the number the dongle returned. Once an entry exists,
        /// both methods take the cached path.
        /// </summary>
        public static IDictionary<System.DateTime,int> dict
            = new Dictionary<System.DateTime, int>();
        /// <summary>
        /// The limit date from that same read. It stays MinValue until then and is read only on the
        /// cached path.
        /// </summary>
        public static System.DateTime limitDate = DateTime.MinValue;

        /// <summary>
        /// Registers an IEMPFormat factory, a buffered wrapper around it and one DongleInfoFetcher
        /// instance.
        /// </summary>
        static void ExtMain(IKeyedPackager<Type, object> hub)
        {
            hub.Register<IEMPFormat>(delegate(IKeyedFactory<Type, object> o)
            {
                // UseEMP starts true and stays true if Initialize fails, if any COM call throws,
                // or if the language ID is anything other than 6.
                var fmt = new EMPFormat() { UseEMP = true };
                using (var host = ExtPoint.Services.Find<ISharedComHost>())
                {
                    var comHost = host.Host;
                    try
                    {
                        var o2 = (DongleInfoCom.Interop.IDongleOp)comHost.HostCOM<DongleInfoCom.Interop.DongleOpClass>();
                        int rt = o2.Initialize();
                        if (rt == 0)
                        {
                            uint langID = o2.GetLangID();
                            if (langID == 6) fmt.UseEMP = false;
                        }
                    }
                    catch { }
                    return fmt;
                }
            });
            // The wrapper delegate adds nothing of its own: it returns the result of call(o)
            // unchanged.
            hub.WrapBuffered<IEMPFormat>(0,
                delegate(IKeyedFactory<Type, object> o, Func<IKeyedFactory<Type, object>, object> call)
                {
                    return call(o);
                });
            hub.Register<ILimitTimeFetcher>(new DongleInfoFetcher());
        }

        /// <summary>
        /// Adds Value seconds to 1970-01-01 08:00; for example, 86400 gives 1970-01-02 08:00. The
        /// result has DateTimeKind Unspecified.
        /// </summary>
        private DateTime GetGMTDateTime(int Value)
        {
            DateTime dtStart = new DateTime(1970, 1, 1, 8, 0, 0);        //当地时区 
            DateTime gTime = dtStart.AddSeconds(Value);
            return gTime;
        }


        /// <summary>
        /// Returns today's date as MM/dd/yyyy, followed by one of three things: "|code" when
        /// Initialize returns a nonzero code, "|NoLimit" when the dongle time is 0, or "|limit
        /// date| /number" from a fresh or cached read. If an exception is thrown, only the date is
        /// returned.
        /// </summary>
        public string GetNextVerifyTimeLeft(string machine)
        {
            string nVTimeLeft = DateTime.Now.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo);
            if (dict.Count == 0)
            {
                // Each uncached call creates its own host, and the finally block force-exits it
                // whether or not the reads succeed.
                var host = Beldevo.Interop.COMActivator.CreateExeHost(machine);
                try
                {
                    DongleInfoCom.Interop.IDongleOp pBase = (DongleInfoCom.Interop.IDongleOp)host.HostCOM<DongleInfoCom.Interop.DongleOpClass>();
                    int rt = pBase.Initialize();
                    if (rt != 0)
                    {
                        nVTimeLeft += "|" + rt.ToString();
                    }
                    else
                    {
                        uint dateTime = pBase.GetDongleTime();
                        if (dateTime == 0)
                        {
                            nVTimeLeft += "|NoLimit";
                        }
                        else
                        {
                            int leftTime = pBase.GetNextVerifyTimeLeft();

                            // Caching happens only on this branch, so a failed Initialize, an
                            // exception or the NoLimit case queries the dongle again on the next
                            // call.
                            dict.Add(DateTime.Now, leftTime);
                            DateTime gMTDateTime = GetGMTDateTime((int)dateTime);
                            DongleInfoFetcher.limitDate = gMTDateTime;
                            nVTimeLeft = nVTimeLeft + "|" + gMTDateTime.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "| /" + leftTime.ToString();
                        }
                        pBase.Uninitialize();
                    }
                }
                catch
                {
                }
                finally
                {
                    if (host != null)
                    {
                        try
                        {
                            var _host = (Beldevo.Interop.IComHostRun)host;
                            // ForceExit runs inside its own try, so a failure to end the host is
                            // swallowed and does not replace the method's return value.
                            _host.ForceExit(2);
                            host = null;
                        }
                        catch { }
                    }
                }
            }
            else
            {
                DateTime localTime = DateTime.Now;
                // Reads the only entry and reduces its number by whole elapsed days. For example,
                // 30 cached 2.5 days ago gives 28; the result can go below zero.
                DateTime dTime = dict.Keys.ToArray()[0];
                TimeSpan span = localTime - dTime;
                int leftTime = dict[dTime] - span.Days;
                nVTimeLeft = nVTimeLeft + "|" + limitDate.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "| /" + leftTime.ToString();
            }
            return nVTimeLeft;
        }

        /// <summary>
        /// Same flow and output format as GetNextVerifyTimeLeft, but the cached and reported number
        /// comes from GetSubDongleID. Both methods share dict and limitDate, so whichever fills the
        /// cache first supplies the number the other then reports.
        /// </summary>
        public string GetLimitTime(string machine)
        {
            string nVTimeLeft = DateTime.Now.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo);
            if (dict.Count == 0)
            {
                var host = Beldevo.Interop.COMActivator.CreateExeHost(machine);
                try
                {
                    DongleInfoCom.Interop.IDongleOp pBase = (DongleInfoCom.Interop.IDongleOp)host.HostCOM<DongleInfoCom.Interop.DongleOpClass>();
                    int rt = pBase.Initialize();
                    if (rt != 0)
                    {
                        nVTimeLeft += "|" + rt.ToString();
                    }
                    else
                    {
                        uint dateTime = pBase.GetDongleTime();
                        if (dateTime == 0)
                        {
                            nVTimeLeft += "|NoLimit";
                        }
                        else
                        {
                            int leftTime = pBase.GetSubDongleID();

                            dict.Add(DateTime.Now, leftTime);
                            DateTime gMTDateTime = GetGMTDateTime((int)dateTime);
                            DongleInfoFetcher.limitDate = gMTDateTime;
                            nVTimeLeft = nVTimeLeft + "|" + gMTDateTime.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "| /" + leftTime.ToString();
                        }
                        pBase.Uninitialize();
                    }
                }
                catch
                {
                }
                finally
                {
                    if (host != null)
                    {
                        try
                        {
                            var _host = (Beldevo.Interop.IComHostRun)host;
                            _host.ForceExit(2);
                            host = null;
                        }
                        catch { }
                    }
                }
            }
            else
            {
                DateTime localTime = DateTime.Now;
                DateTime dTime = dict.Keys.ToArray()[0];
                TimeSpan span = localTime - dTime;
                int leftTime = dict[dTime] - span.Days;
                nVTimeLeft = nVTimeLeft + "|" + limitDate.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + "| /" + leftTime.ToString();
            }
            return nVTimeLeft;
        }


        /// <summary>
        /// A plain settable flag, false by default. The factory in ExtMain sets it to true before
        /// querying the dongle.
        /// </summary>
        private class EMPFormat : IEMPFormat
        {
            private bool u = false;

            #region IEMPFormat 成员

            public bool UseEMP { get { return u; } set { u = value; } }

            #endregion
        }
    }
}
