/*
 * Reads, writes and searches line-based text files, each located by joining a stored directory
 * prefix to a file name. The prefix is joined by plain string concatenation, so it must end with a
 * path separator. Reading and rewriting decode and encode as GB2312, while creating and appending
 * go through StreamWriter's default UTF-8. Line numbers taken or returned count from 1.
 * CreateOrAppendText is static and uses its path as given, without the prefix.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace DownloadXml
{
    public class TxtFile
    {
        /// <summary>
        /// Prefix put before every file name; while empty, names resolve against the working
        /// directory.
        /// </summary>
        private string sFilePath;
        public TxtFile()
        {
            sFilePath = "";
        }

        public string CurrentFilePath
        {
            get { return sFilePath; }
            set { sFilePath = value; }
        }

        public void CreateTxtFile(string fileName)
        {

            // Any existing file is deleted first, so the result is always an empty file.
            string fileFullPath = sFilePath + fileName;
            if (System.IO.File.Exists(fileFullPath))
            {
                System.IO.File.Delete(fileFullPath);
            }
            StreamWriter mySw = System.IO.File.CreateText(fileFullPath);
            
            mySw.Close();
        }

        public void CreateTxtFile(string fileName, string txt)
        {
            CreateTxtFile(fileName);
            AppendTxtFile(fileName, txt);
        }

        public string ReadTxtFile(string fileName)
        {
            string fileFullPath = sFilePath + fileName;
            // Each line is re-ended with Environment.NewLine, so the result ends with a newline
            // even when the file does not.
            StreamReader myRead = new StreamReader(fileFullPath, Encoding.GetEncoding("gb2312"));
            StringBuilder strb = new StringBuilder();
            string line;
            while ((line = myRead.ReadLine()) != null)
            {
                strb.AppendLine(line);
            }
            myRead.Close();
            return strb.ToString();
        }

        /// <summary>
        /// Inserts txt before line rowIndex. For lines a,b with rowIndex 2 the result is a,txt,b.
        /// With rowIndex 5 the loop ends at index 3, which is at most 5, so txt goes at the end. A
        /// rowIndex of 0 or less never matches, so txt is dropped.
        /// </summary>
        public void WriteTxtFile(string fileName, int rowIndex, string txt)
        {
            string fileFullPath = sFilePath + fileName;
            StreamReader myRead = new StreamReader(fileFullPath, Encoding.GetEncoding("gb2312"));
            StringBuilder strb = new StringBuilder();
            string line;
            int index = 1;
            while ((line = myRead.ReadLine()) != null)
            {
                if (index == rowIndex) strb.AppendLine(txt);
                strb.AppendLine(line);
                index++;
            }
            if (index <= rowIndex) strb.AppendLine(txt);
            myRead.Close();

            // The extra NewLine adds one blank line at the end on each call.
            File.WriteAllText(fileFullPath, strb.ToString() + Environment.NewLine, Encoding.GetEncoding("gb2312"));
        }

        public void AppendTxtFile(string fileName, string txt)
        {
            string fileFullPath = sFilePath + fileName;
            StreamWriter myWrite = File.AppendText(fileFullPath);
            myWrite.WriteLine(txt);
            myWrite.Flush();
            myWrite.Close();
        }

        public static void CreateOrAppendText(string pFileName, string pText)
        {
            StreamWriter myWrite;
            if (!File.Exists(pFileName))
            {
                myWrite = File.CreateText(pFileName);
                // The header line is written only when the file is first created.
                myWrite.WriteLine("[Debug]");
            }
            else
            {
                myWrite = File.AppendText(pFileName);
            }                        
            myWrite.WriteLine(pText);
            myWrite.Flush();
            myWrite.Close();
        }

        /// <summary>
        /// Returns the 1-based number of the first line containing txt, using a case-sensitive
        /// match, or -1 if no line contains it.
        /// </summary>
        public int IndexOfString(string fileName,string txt)
        {
            string fileFullPath = sFilePath + fileName;
            StreamReader myRead = new StreamReader(fileFullPath, Encoding.GetEncoding("gb2312"));
            string line;
            int index = 1;
            while ((line = myRead.ReadLine()) != null)
            {
                if (line.Contains(txt))
                {
                    myRead.Close();
                    return index;
                }
                
                index++; 
            }
            myRead.Close();
            return -1;
        }

        public string GetTxt(string fileName,int startIndex,int endIndex)
        {
            string fileFullPath = sFilePath + fileName;
            StreamReader myRead = new StreamReader(fileFullPath, Encoding.GetEncoding("gb2312"));
            StringBuilder strb = new StringBuilder();
            string line;
            int index = 1;
            while ((line = myRead.ReadLine()) != null)
            {
                // The range is inclusive. For lines a,b,c,d with 2..3 the result is "b\t" and
                // "c\t", each on its own line. If startIndex is greater than endIndex, the result
                // is empty.
                if(index >= startIndex && index <=endIndex) strb.AppendLine(line.Trim() + '\t');
                index++;
            }
            myRead.Close();
            return strb.ToString();
        }
    }
}
