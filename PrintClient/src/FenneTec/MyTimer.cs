/*
 * CheckBill starts a System.Threading.Timer that calls Execute on a pool thread at once and then
 * every CheckPeriod milliseconds. Dispose stops that timer and must come after CheckBill, since
 * timer is null until then. GetEcoList reads the EcoIdyyyyMMdd.xml file under SystemVar.TempPath,
 * deserializes it into an EcoDoc and returns the paths of items whose IsPrinted is false. It
 * returns null when the file is missing, empty or fails to parse, and logs the parse error.
 */
using System;
using System.IO;
using System.Threading;
using System.Configuration;
using FenneTec.Entities;
using FenneTec.Converters;
using System.Text;
using System.Collections.Generic;

namespace FenneTec
{
    public class MyTimer
    {
        private Timer timer;
        private string ecoListString;
        /// <summary>
        /// Fixed when the object is built, so an instance kept past midnight still reads the
        /// previous day's file.
        /// </summary>
        private string filePath = SystemVar.TempPath + "EcoId" + DateTime.Now.ToString("yyyyMMdd") + ".xml";

        public void CheckBill()
        {
            // A missing CheckPeriod key throws NullReferenceException and non-numeric text throws
            // FormatException, both before the timer exists.
            int timeinterval = int.Parse(ConfigurationManager.AppSettings["CheckPeriod"].ToString());
            LogOperate.WriteDebug("开始检测需要打印的文件信息.");
            TimerCallback timerDelegate = new TimerCallback(Execute);
            timer = new Timer(timerDelegate, null, 0, timeinterval);
        }

        private void Execute(object obj)
        {
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        private IList<string> GetEcoList()
        {
            if (!File.Exists(filePath)) return null;
            try
            {
                IList<string> fileList = new List<string>();
                MemoryStream ms = new MemoryStream();


                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                byte[] bytes = new byte[1024];
                int n = fs.Read(bytes, 0, 1024);
                if (n == 0) return null;
                while (n > 0)
                {
                    ms.Write(bytes, 0, n);
                    n = fs.Read(bytes, 0, 1024);
                }
                fs.Close();

                fs.Dispose();

                byte[] bytes1 = ms.ToArray();

                ms.Close();
                ecoListString = Encoding.UTF8.GetString(bytes1);

                EcoDocConverter ecoDocConverter = new EcoDocConverter();
                EcoDoc ecoDoc = ecoDocConverter.Deserialize(bytes1);

                for (int i = 0; i < ecoDoc.EcoList.Count; i++)
                {
                    if (!ecoDoc.EcoList[i].IsPrinted)
                        fileList.Add(ecoDoc.EcoList[i].Path);
                }

                return fileList;
            }
            catch (Exception ex)
            {
                LogOperate.WriteLog("分析EcoList出错," + ex.Message);
                return null;
            }
        }
    }
}
