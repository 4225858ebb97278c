/*
 * Registers a Delete handler with the client atomic database during extension start-up. The
 * handler deletes a resource row by ID inside a snapshot transaction that submits itself.
 */
using System;
using Beldevo.Brabetra;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// DBContext扩展
    /// </summary>
    [ElecrocExtension]
    public class AtomicResDef
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(ParseAtomic);
            bool ParseAtomic()
            {
                var atom = hub.Atomic<Client.AtomicDB>();
                // Without an AtomicDB in the hub, nothing is registered and false is returned.
                if (atom == null)
                    return false;
                atom.Register<AtomicRes.Delete>(Delete);
                return true;
            }
        }

        public static void Delete(int resID)
        {
            DBTrans.Snapshot().AutoSubmit(db =>
            {
                var res = db.ResourceFromID(resID);
                // A null lookup result is skipped, so there is nothing to delete.
                if (res != null)
                    res.DeleteRow();
            });
        }
    }
}
