/*
 * Stores one part name in the extended info of every page loaded for a resource ID, inside a
 * repeatable-read transaction run by AutoSubmit.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 设置版别名称
    /// </summary>
    [RequestType(typeof(SetPart))]
    internal class SetPartHandler : RequestHandlerNR<SetPart>
    {
        public override void Process(SetPart msg)
        {
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), msg, (db, arg) =>
            {
                IEnumerable<PageFile> lstPageFileObject = ResourceExtension.Load(db, arg.PageResID).Cast<PageFile>();
                string partName = arg.PartName;

                foreach (PageFile pageFileObject in lstPageFileObject)
                {
                    PagePDFInfo pagePDFInfoObject = pageFileObject.CopyInfo();
                    // The name is kept in ExtInfos under the string form of ExtInfoKey.PartName.
                    Dictionary<string, object> dictionary = pagePDFInfoObject.ExtInfos;

                    // Replacing an existing entry or adding a new one lets the same pages be
                    // renamed again without a duplicate key error from Add.
                    if (dictionary.ContainsKey(ExtInfoKey.PartName.ToString()))
                        dictionary[ExtInfoKey.PartName.ToString()] = partName;
                    else
                        dictionary.Add(ExtInfoKey.PartName.ToString(), partName);
                    pageFileObject.SetInfo(pagePDFInfoObject);
                }
                return 0;
            });        
        }
    }
}
