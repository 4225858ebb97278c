/*
 * Reads and writes text files whose path is CurrentFilePath concatenated directly with a file
 * name, so a non-empty prefix needs its own trailing separator. The reading, inserting and
 * appending methods use GB2312. CreateTxtFile and CreateOrAppendText go through File.CreateText
 * and File.AppendText, which write UTF-8. WriteTxtFile rewrites a whole file by reading it,
 * inserting a line, then recreating it through CreateTxtFile and AppendTxtFile. Line numbers are
 * 1-based throughout.
 */
using System;
using System.Text;
using System.IO;

namespace MivaTix.Print.Forms
{
    public class TxtFile
    {

        /// <summary>
        /// This is the directory prefix prepended to every instance method's file name; it starts
        /// empty.
        /// </summary>
        private string sFilePath;

        public TxtFile()
        {
            sFilePath = "";
        }

        public string CurrentFilePath
        {
            get
            {
                return sFilePath;
            }
            set
            {
                sFilePath = value;
            }
        }

        /// <summary>
        /// Any existing file is deleted and replaced by an empty one, so earlier content is lost.
        /// </summary>
        public void CreateTxtFile(string fileName)
        {
            string path = sFilePath + fileName;  
            if (File.Exists(path))
            {   //如果存在
                File.Delete(path);              //删除重建
            }
            StreamWriter sw = File.CreateText(path);
            sw.Close();   //创建成功即关闭 

        }

        /// <summary>
        /// AppendTxtFile uses WriteLine, so the text ends with a newline.
        /// </summary>
        public void CreateTxtFile(string fileName, string txt)
        {
            CreateTxtFile(fileName);
            AppendTxtFile(fileName, txt);
        }

        /// <summary>
        /// ReadLine splits on any line ending, and AppendLine rejoins lines with
        /// Environment.NewLine, adding one after the last line as well.
        /// </summary>
        public string ReadTxtFile(string fileName)
        {          

            string path = sFilePath + fileName; 
                                            
            StreamReader sdr = new StreamReader(path, Encoding.GetEncoding("gb2312"));
            StringBuilder sb = new StringBuilder();
            string line;
            while ((line = sdr.ReadLine()) != null)          //如果内容不为空就向后继续读
            {
                sb.AppendLine(line);
            }
            sdr.Close();                                     //关闭读流  
            return sb.ToString();
        }        

        /// <summary>
        /// For lines A,B,C: rowIndex 2 gives A,txt,B,C. rowIndex 5 leaves index at 4 after the
        /// loop, so txt is appended at the end. rowIndex 0 or less never matches, so txt is not
        /// written.
        /// </summary>
        public void WriteTxtFile(string fileName, int rowIndex, string txt)
        {
            string path = sFilePath + fileName;  
                                          
            StreamReader sdr = new StreamReader(path, Encoding.GetEncoding("gb2312"));
            StringBuilder sb = new StringBuilder();
            string line;
            int index = 1;
            while ((line = sdr.ReadLine()) != null)          //如果内容不为空就向后继续读
            {
                if (index == rowIndex)
                    sb.AppendLine(txt);
                sb.AppendLine(line);
                index++;
            }
            if (index <= rowIndex)
                sb.AppendLine(txt);
            sdr.Close();                                     //关闭读流  

            this.CreateTxtFile(fileName, sb.ToString());           
        }

        public void AppendTxtFile(string fileName, string txt)
        {
            string path = sFilePath + fileName; 
            StreamWriter sw = new StreamWriter(path, true, Encoding.GetEncoding("gb2312"));   //追加      
            sw.WriteLine(txt);                       //写入数据 
            sw.Flush();                              //从缓冲区写入流            
            sw.Close();

        }

        /// <summary>
        /// This is static and uses the full path it is given, ignoring CurrentFilePath. A newly
        /// created file starts with a "[Debug]" line.
        /// </summary>
        public static void CreateOrAppendText(string pFileName, string pText)
        {
            StreamWriter sw;
            if (!File.Exists(pFileName))
            {
                sw = File.CreateText(pFileName);
                sw.WriteLine("[Debug]");
            }
            else
            {
                sw = File.AppendText(pFileName);
            }
            
            sw.WriteLine(pText);                       //写入数据  
            sw.Flush();                              //从缓冲区写入流  
            sw.Close();                              //关闭写流     
        }

        /// <summary>
        /// Contains compares ordinally, so matching is case-sensitive. For lines "ab","xy",
        /// searching "y" returns 2; no match returns -1.
        /// </summary>
        public int IndexOfString(string fileName, string txt)
        {
            string path = sFilePath + fileName;

            StreamReader sdr = new StreamReader(path, Encoding.GetEncoding("gb2312"));
            string line;
            int index = 1;
            while ((line = sdr.ReadLine()) != null)          //如果内容不为空就向后继续读
            {
                if (line.Contains(txt))
                {
                    sdr.Close();
                    return index;
                }     
                index++;
            }           
            sdr.Close();                                     //关闭读流  
            return -1;
        }

        /// <summary>
        /// The range is inclusive. For lines A,B,C,D with start 2 and end 3, the result is "B\t"
        /// and "C\t", each on its own line. If start is greater than end, the result is empty.
        /// </summary>
        public string GetTxt(string fileName, int startIndex, int endIndex)
        {
            string path = sFilePath + fileName;

            StreamReader sdr = new StreamReader(path, Encoding.GetEncoding("gb2312"));
            StringBuilder sb = new StringBuilder();
            string line;
            int index = 1;
            while ((line = sdr.ReadLine()) != null)          //如果内容不为空就向后继续读
            {
                if (index >= startIndex && index <= endIndex)
                    sb.AppendLine(line.Trim() + '\t');
                index++;
            }
            sdr.Close();                                     //关闭读流  
            return sb.ToString();
        }
    }
}
