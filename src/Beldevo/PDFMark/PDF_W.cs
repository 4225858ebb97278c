/*
 * Writes a PDF file directly to a FileStream and records each object's byte offset in _xref, keyed
 * by object number. BeginFile creates the file, resets the table to entry 0 and writes the header.
 * Subclasses then frame each object with BeginObj, WriteContent and EndObj. EndFile writes the
 * cross-reference table and trailer from the recorded offsets and closes the stream. _Root must be
 * set before EndFile, because the trailer names it as the catalog.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;



namespace Beldevo.PDFMark
{
    /// <summary>
    /// Defines definite encoding for a PDF File.
    /// </summary>
    public class WritePDF : IWritePDF
    {
        #region 变量

        /// <summary>
        /// Catlog Obj Number
        /// </summary>
        protected int _Root;

        /// <summary>
        /// 记录对象位置
        /// </summary>
        protected Hashtable _xref;

        /// <summary>
        /// 文件流
        /// </summary>
        protected FileStream _fs;

        /// <summary>
        /// 编码
        /// </summary>
        private System.Text.Encoding _encode;

        #endregion

        #region Public & Protected and Private Function

        /// <summary>
        /// 构造
        /// </summary>
        public WritePDF()
        {
            // All string writes use this encoding, so the header bytes and the content text depend
            // on it.
            _encode = System.Text.Encoding.Default;
            _xref = new Hashtable();
        }


        /// <summary>
        /// 生成文件，初始化
        /// </summary>
        /// <param name="path"></param>
        protected void BeginFile(string path)
        {
            _fs = File.Create(path);
            _xref.Clear();
            // Entry 0 matches the free entry written first in the xref table, so Count equals the
            // next object number and the first BeginObj() returns 1.
            _xref.Add(0, 0);
            WritePDFHead();
        }


        /// <summary>
        /// 写文件头
        /// </summary>
        private void WritePDFHead()
        {
            //%PDF-1.3、%âãÏÓ、换行
            Byte[] buffer = _encode.GetBytes("%PDF-1.3\r%âãÏÓ\r\n");
            int count = buffer.Length;

            _fs.Write(buffer, 0, count);
        }


        /// <summary>
        /// 插入一个对象，编号为当前已记录对象的个数
        /// </summary>
        /// <returns>新对象编号</returns>
        public int BeginObj()
        {
            // Numbering from Count gives consecutive numbers only when every earlier object also
            // came through BeginObj without gaps.
            return BeginObj(_xref.Count);
        }



        /// <summary>
        /// 插入一个对象并制定obj号，如果obj在已有obj中则写入失败
        /// </summary>
        /// <param name="obj">指定编号</param>
        /// <returns>新对象编号</returns>
        public int BeginObj(int obj)
        {
            // The offset is the current file length because every write appends at the end;
            // Hashtable.Add throws ArgumentException if obj is already recorded.
            _xref.Add(obj, _fs.Length);
            Byte[] buffer = _encode.GetBytes(string.Format("{0} 0 obj\r\n", obj));
            _fs.Write(buffer, 0, buffer.Length);
            return obj;
        }


        /// <summary>
        /// 向当前对象写入内容
        /// </summary>
        /// <param name="content"></param>
        public void WriteContent(string content)
        {
            Byte[] buffer = _encode.GetBytes(content);
            _fs.Write(buffer, 0, buffer.Length);
        }


        /// <summary>
        /// 向当前对象写入内容
        /// </summary>
        /// <param name="bytes"></param>
        public void WriteContent(Byte[] bytes)
        {
            _fs.Write(bytes, 0, bytes.Length);
        }


        /// <summary>
        /// 结束当前对象的写入
        /// </summary>
        public void EndObj()
        {
            Byte[] buffer = _encode.GetBytes("endobj\r\n");
            _fs.Write(buffer, 0, buffer.Length);
        }


        /// <summary>
        /// 关闭文件流并保存
        /// </summary>
        protected void EndFile()
        {
            //写入xref和trailer
            WriteXrefAndTrailer();
            _fs.Close();
        }

        /// <summary>
        /// 写交叉引用表
        /// </summary>
        private void WriteXrefAndTrailer()
        {
            //记录xref表起始位置
            int xrefpos = (int)_fs.Length;

            StringBuilder sbuilder = new StringBuilder();
            // sum counts entry 0 plus every recorded object and becomes /Size.
            int sum = _xref.Count;

            string line = string.Format("xref\r{0} {1}", 0, sum);
            sbuilder.AppendLine(line);
            sbuilder.AppendLine("0000000000 65535 f");

            // Offsets are looked up by keys 1 to sum-1, so objects need consecutive numbers; each
            // offset is zero-padded to ten digits, e.g. offset 1234 gives "0000001234 00000 n".
            for (int i = 1; i < sum; i++)
            {
                line = string.Format("{0:d10} 00000 n", _xref[i]);
                sbuilder.AppendLine(line);
            }
            sbuilder.AppendLine("trailer");
            sbuilder.Append("<<");
            line = string.Format("/Size {0}", sum);
            sbuilder.AppendLine(line);
            line = string.Format("/Root {0} 0 R ", _Root);
            sbuilder.AppendLine(line);
            sbuilder.AppendLine(">>");

            // startxref gives the byte offset of the xref keyword, captured before any of this
            // text was written.
            line = string.Format("startxref\r{0}\r%%EOF", xrefpos);
            sbuilder.Append(line);

            WriteContent(sbuilder.ToString());
        }
        #endregion



    }


}
