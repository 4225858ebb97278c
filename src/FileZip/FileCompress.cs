/*
 * Compresses one input file into a password-protected zip archive whose path comes from
 * strOutputFile with its extension replaced by ".pds". It returns 0 on success and -1 on failure.
 * Zip implements the COM-visible FileCompress interface. ExecCompress derives the archive path,
 * reads the whole input into memory, and writes it as a single entry with a precomputed CRC.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace FileZip
{
    [ComVisible(true)]
    [Guid("082B82F3-39B8-4f58-99A3-26F1C6AC3A3F")]
    [InterfaceType(
        ComInterfaceType.InterfaceIsIUnknown)]
    public interface FileCompress
    {
        int ExecCompress(
            string strInputFile,
            string strOutputFile,
            string strPassword);
    }

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D84F1C39-5D3B-425e-B712-4D9EB6917D6E")]
    [ComVisible(true)]
    [Serializable]
    public class Zip : FileCompress
    {
        /// <summary>
        /// This value is passed to SetLevel, where zip compression levels run from 0 (store only)
        /// to 9.
        /// </summary>
        private static readonly int m_nCompressLevel = 6;
        private static readonly string m_strFileformat = ".pds";

        public int ExecCompress(
            string strInputFile,
            string strOutputFile,
            string strPassword)
        {
            if (!File.Exists(strInputFile))
            {
                Console.WriteLine("Cannot find file '{0}'", strInputFile);
                return -1;
            }

            string strPath, strFileName;
            string strZipFilePath = "";

            Crc32 crc = new Crc32();
            // strOutputFile must contain a backslash or slash. With neither, nPos is -1 and the
            // Substring below throws before the try block, so the exception reaches the caller
            // instead of producing -1.
            int nPos = strOutputFile.LastIndexOfAny(new[] { '\\', '/' });
            
            strPath = strOutputFile.Substring(0, nPos);
            strFileName = ExtractFileName(strOutputFile);
            int nFileNamePos = strFileName.LastIndexOf('.');
            // For "C:\out\data.txt", strPath is "C:\out", strFileName is "data.txt", the dot is at
            // index 4, and the archive becomes "C:\out\data.pds". A name without a dot just gets
            // ".pds" appended.
            strZipFilePath = Path.Combine(strPath, ((nFileNamePos >= 0 ? strFileName.Remove(nFileNamePos) : strFileName) + m_strFileformat));

            try
            {
                using (ZipOutputStream zipstream  = new ZipOutputStream(File.Create(strZipFilePath)))
                {    
                    zipstream.Password = strPassword;
                    zipstream.SetLevel(m_nCompressLevel);
                    FileStream fileStream = File.OpenRead(strInputFile);

                    byte[] buffer = new byte[fileStream.Length];                    
                    fileStream.Read(buffer, 0, buffer.Length);
                    // The entry is named after the output file name with its original extension,
                    // not after the input file.
                    ZipEntry entry = new ZipEntry(strFileName);

                    entry.DateTime = DateTime.Now;
                    entry.Size = fileStream.Length;
                    fileStream.Close();
                    crc.Reset();
                    // The CRC and Size are set from the buffer before PutNextEntry, so the entry
                    // header carries them.
                    crc.Update(buffer);
                    entry.Crc = crc.Value;

                    zipstream.PutNextEntry(entry);

                    zipstream.Write(buffer, 0, buffer.Length);
                    zipstream.Finish();
                    zipstream.Close();
      
                    return 0;
                }
           }
            catch(Exception ex)
            {
                Console.Write(ex.Message);
                return -1;
            }
        }

        private string ExtractFileName(string filePath)
        {
            // The path is split only on a backslash. With none, nPos is -1 and Substring(0)
            // returns the whole path.
            int nPos = filePath.LastIndexOf("\\");
            string strFileName = filePath.Substring(nPos + 1);

            return strFileName;
        }
    }
}
