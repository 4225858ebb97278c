/*
 * Writes a job's line-condition XML, named by start and end IDs, from the request's lines;
 * GetLineHandler reads the same file back.
 */
using System.Linq;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(SaveLine))]
    class SaveLineHandler : RequestHandlerNR<SaveLine>
    {
        public override void Process(SaveLine msg)
        {
            string jobPath = SolvoVio.JobPath(msg.JobID);
            string fileName = string.Format("LineCondition{0}_{1}.xml", msg.StartID, msg.EndID);
            string[] cont = msg.Content;
                
            string outFile = System.IO.Path.Combine(jobPath, fileName);
            var doc = new Beldevo.Brabetra.XmlDocFile();
            doc.XmlResolver = null;
            // The lines are joined with CRLF and parsed before saving, so malformed XML throws and
            // nothing is written.
            doc.LoadXml(string.Join("\r\n", cont));
            doc.Save(outFile);
        }
    }
}
