/*
 * Loads the whole of document.xml, found relative to the current directory, into a byte array; the
 * static lock lets only one caller read at a time.
 */
using System.IO;

namespace FenneTec
{
    public class DataAccess
    {
        private static object obj = 1;
        //读取文件
        public static byte[] DataSource()
        {
            lock (obj)
            {
                FileStream fs = new FileStream("document.xml", FileMode.Open, FileAccess.ReadWrite);
                byte[] buffur = new byte[fs.Length];
                fs.Read(buffur, 0, buffur.Length);
                fs.Close();
                return buffur;
            }
        }
    }
}
