/*
 * Returns the XML text of the line-condition file named by a job's start and end IDs, the same
 * file name pattern the save, chain and chain-break handlers write or delete.
 */
namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetLine))]
    class GetLineHandler : RequestHandler<GetLine, RetLineInfo>
    {
        public override RetLineInfo Process(GetLine msg)
        {
            string jobPath = SolvoVio.JobPath(msg.JobID);
            string filename = string.Format("LineCondition{0}_{1}.xml", msg.StartID, msg.EndID);

            string inFile = System.IO.Path.Combine(jobPath, filename);
            var doc = new Beldevo.Brabetra.XmlDocFile();
            string ret = string.Empty;
            // A missing file yields an empty RetStr rather than an error.
            if (System.IO.File.Exists(inFile))
            {
                doc.Load(inFile);
                ret = doc.InnerXml;
            }

            return new RetLineInfo { RetStr = ret };
        }
    }
}
