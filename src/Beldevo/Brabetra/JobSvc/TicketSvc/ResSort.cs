/*
 * A serializable ticket service that, when processed, reports the last write time of each file in
 * the list it was built with.
 */
using System;
using System.IO;

namespace Beldevo.Brabetra.JobSvc.TicketSvc
{
    [Serializable]
    public class ResSort : TicketSvc.TicketService
    {
        string[] files;
        public ResSort(string[] files)
        {
            this.files = files;
        }

        internal override object Process(TicketClass ctx)
        {
            DateTime[] result = new DateTime[files.Length];
            for (int i = 0; i < files.Length; i++) 
            {
                try
                {
                    result[i] = File.GetLastWriteTime(files[i]);
                }
                catch
                {
                    // A path that makes the lookup throw, such as null, yields DateTime.MinValue,
                    // so the result still has one slot per input file.
                    result[i] = DateTime.MinValue;
                }
            }
            return result;
        }
    }
}
