/*
 * Serves a file-move request by turning resource IDs into stored file paths and moving each file
 * into a destination folder. The constructor reads each resource's Name from the database as a
 * source path, so it must run before Move. Move returns 0 on success or 1 on the first failure,
 * and the handler passes that code back.
 */
using System;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DB;
using System.IO;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 文件移动类: 处理文件的真实位置 
    /// </summary>
    public class HFFileMoveProcess
    {
        private string strNew;      //目的路径
        private string[] strSource; //源路径
        public HFFileMoveProcess(string[] strResID,string strNew)
        {
            this.strNew = strNew;
            strSource = new string[strResID.Length];
            using (var db = DBContext.Default())
            {

                for (int i = 0; i < strResID.Length; i++)
                {
                    // int.Parse throws on a non-numeric ID, so construction fails before any file
                    // is touched.
                    Resource res = db.ResourceFromID(int.Parse(strResID[i]));
                    strSource[i] = res.Name;
                }
            }
        }
        /// <summary>
        /// 移动 
        /// </summary>
        /// <returns>0 成功，1 操作失败</returns>
        public int Move()
        {
            string toFile = null;
            foreach (string getFile in strSource)
            {
                // Keeps only the part after the last backslash, e.g. C:\a\b.txt gives b.txt, and
                // appends it directly to strNew, so strNew must end with a separator.
                toFile = getFile.Substring(getFile.LastIndexOf('\\') + 1);
                // Each target is checked in turn, so files moved before a failing one stay moved.
                if (!(strNew + toFile).LiesIn(SolvoVio.Instance.ServerRoot))
                    return 1;   //1操作失败: 目的路径须在服务器的共享目录之内
                try
                {
                    System.IO.File.Copy(getFile, strNew + toFile, true);  //覆盖已有文件
                    // Deleting only after the copy succeeds means a failed copy leaves the source
                    // in place, while a failed delete leaves both copies and still returns 1.
                    System.IO.File.Delete(getFile);
                }
                catch
                {
                    return 1;   //1操作失败
                }
            }
            return 0;
        }
    }
    [RequestType(typeof(HFFileMoveRequest))]
    class HFFileMoveHandler : RequestHandler<HFFileMoveRequest, RetHFFileMove>
    {
        public override RetHFFileMove Process(HFFileMoveRequest msg)
        {
            var ret = new RetHFFileMove();
            HFFileMoveProcess hf = new HFFileMoveProcess(msg.strID, msg.strNewPath);
            // Value carries Move's 0 or 1 code back to the client.
            ret.Value = hf.Move();
            return ret;
        }
    }
}
