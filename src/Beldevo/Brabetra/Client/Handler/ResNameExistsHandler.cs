/*
 * Loads or creates a ResNameObj resource under the given name, submits the change and returns the
 * resource's ID.
 */
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(ResNameExists))]
    class ResNameExistsHandler : RequestHandler<ResNameExists, RetResNameExits>
    {
        public override RetResNameExits Process(ResNameExists msg)
        {
            string name = msg.resName;
            // The starting value 1 is replaced by the resource's ID whenever the database block
            // completes.
            int resID = 1;
            using (var db = DBContext.Default())
            {
                var res = db.LoadOrCreate(ResType.ResNameObj, name);
                db.SubmitChanges();
                resID = res.ID;
            }
            return new RetResNameExits { ID = resID };
        }
    }
}
