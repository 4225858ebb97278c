/*
 * Creates a store for a job inside one DBTrans.Snapshot().AutoCommit block. It checks the name,
 * makes sure a directory exists under the job's Stores folder, and demotes the job's current
 * newest store. It then inserts the new row and reads it back by job and name to return its
 * details.
 */
using System;
using Beldevo.Brabetra.DB;
using System.IO;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestTypeAttribute(typeof(AddStoreReq))]
    class AddStoreHandler : RequestHandler<AddStoreReq, RetStoreInfo>
    {
        public override RetStoreInfo Process(AddStoreReq msg)
        {
            var sysPath = ExtPoint.Services.Find<ISystemPath>();
            return DBTrans.Snapshot().AutoCommit(db =>
            {
                DateTime curTime = System.DateTime.Now;
                // A new store always starts at index 0, and VerifyStoreHandler reports true only
                // for 0.
                byte index = 0; //放入这个store时候的顺序，设为0；                    
                // Rejects names containing a path separator and names made only of dots. For
                // example, "a\b" gives GetFileName "b", which differs from the name, and "..."
                // trims to an empty string.
                if (Path.GetFileName(msg.Name) != msg.Name || msg.Name.Trim('.').Length == 0)
                    throw new ArgumentException("Invalid store name.");
                string path = sysPath.JobPath(msg.JobID) + @"Stores\" + msg.Name + @"\";

                //如果目录不存在，创建目录
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                //把之前的顺序设为1，避免顺序一致
                Store oldstore = db.NewestStoreFromJob(msg.JobID);
                // The previous newest store moves to 1, so it no longer shares index 0 with the
                // store being added.
                if ( oldstore != null ) oldstore.Index = 1;
                
                db.AddStore(msg.JobID, path, msg.Name, msg.Creator, curTime, msg.Description, index);
                db.SubmitChanges();

                // The saved row is fetched by job and name, which depends on SubmitChanges having
                // run just before.
                Store newstore = db.FindStoreByName(msg.JobID, msg.Name); //通过录入名字找到store对象
                var info = new StoreInfo() { StoreID = newstore.StoreID, JobID = newstore.JobID, Path = newstore.Path, Name = newstore.Name, Creator = newstore.Creator, Description = newstore.Description, CreateTime = newstore.CreateTime, Index = newstore.Index };
                return new RetStoreInfo() { Info = info };                
            });           
        }
    }
}
