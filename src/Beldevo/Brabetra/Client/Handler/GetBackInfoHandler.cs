/*
 * Answers a backup-info request by deserializing the Skeleton.xml template in the request's folder
 * and returning only its creator and creation time.
 */
using System.Runtime.Serialization;
using System.IO;

using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetBackInfo))]
    internal class GetBackInfoHandler : RequestHandler<GetBackInfo, RetBackInfo>
    {
        public override RetBackInfo Process(GetBackInfo arg)
        {
            // The known types from the IBackupTypes service are handed to the serializer so that
            // derived types stored inside the template can be read back.
            var knownTypes = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
            DataContractSerializer skSerializer = new DataContractSerializer(typeof(TicketTemplate), knownTypes);
            string path = Path.Combine(arg.jtPath, "Skeleton.xml");
            TicketTemplate skTemp = null;
            // File.OpenRead throws if Skeleton.xml is missing, so no reply is built in that case.
            using (FileStream fs = File.OpenRead(path))
            {
                skTemp = (TicketTemplate)skSerializer.ReadObject(fs);
            }
            return new RetBackInfo { creator = skTemp.Creator, createTime = skTemp.CreateTime };
        }
    }
}
