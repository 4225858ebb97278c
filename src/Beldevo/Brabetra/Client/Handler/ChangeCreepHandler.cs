/*
 * Stores a creep value in the extended info of every page loaded for the request's resource ID.
 * All pages are changed inside one repeatable-read transaction run by AutoSubmit.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    /*页面拉伸
     */
    [RequestType(typeof(ChangeCreep))]
    internal class ChangeCreepHandler : RequestHandlerNR<ChangeCreep>
    {
        public override void Process(ChangeCreep msg)
        {
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), msg, (db, arg) =>
                        {
                            IEnumerable<PageFile> lstPageFileObject =
                                ResourceExtension.Load(db, arg.ResID).Cast<PageFile>();

                            foreach (PageFile pageFileObject in lstPageFileObject)
                            {
                                PagePDFInfo pagePDFInfoObject = pageFileObject.CopyInfo();
                                // The creep is kept in the ExtInfos dictionary under the string
                                // form of ExtInfoKey.Creep, so readers must look it up by that
                                // key.
                                var exts = pagePDFInfoObject.ExtInfos;

                                // An existing entry is overwritten and a missing one is added, so
                                // repeating the request replaces the value instead of letting Add
                                // hit a duplicate key.
                                if (exts.ContainsKey(ExtInfoKey.Creep.ToString()))
                                    exts[ExtInfoKey.Creep.ToString()] = msg.Creep;
                                else
                                    exts.Add(ExtInfoKey.Creep.ToString(), msg.Creep);

                                pageFileObject.SetInfo(pagePDFInfoObject);
                            }
                            return 0;
                        });          
        }
    }
}
