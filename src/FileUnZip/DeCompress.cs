/*
 * Extracts a password-protected zip archive read from strInputFile into the single file path
 * strOutputFile. It returns 0 on success, or -1 with a console message on any failure. The
 * COM-visible DeCompress interface exposes the one method that UnZip implements, so COM clients
 * reach extraction only through it.
 */
using System;
using System.Runtime.InteropServices;

using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace FileUnZip
{
    [ComVisible(true)]
    [Guid("897A5B39-04FA-4fff-BD3D-FA412BD97AB2")]
    [InterfaceType(
        ComInterfaceType.InterfaceIsIUnknown)]
    public interface DeCompress
    {
        int ExecDeCompress(
            string strInputFile,
            string strOutputFile,
            string strPassword);
    }

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CA0545C7-5FCE-45b6-9528-C68B5227F417")]
    [ComVisible(true)]
    [Serializable]
    public class UnZip : DeCompress
        {
        public int ExecDeCompress(
            string strInputFile,
            string strOutputFile,
            string strPassword)
        {
            Console.WriteLine("find file '{0}'", strInputFile);
            // A missing input file is reported and returns -1 before any stream is opened.
            if (!File.Exists(strInputFile))
            {
                Console.WriteLine("Cannot find file '{0}'", strInputFile);
                return -1;
            }

            try
            {
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(strInputFile)))
                {
                    // The password is set before the first GetNextEntry so that encrypted entries
                    // can be decrypted as they are read.
                    s.Password = strPassword;

                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // The directory is everything before the last backslash or slash. If
                        // strOutputFile has neither, LastIndexOfAny gives -1, Substring throws,
                        // and the outer catch returns -1.
                        string directoryName = strOutputFile.Substring(0, strOutputFile.LastIndexOfAny(new[] { '\\', '/' }));
                        string fileName = Path.GetFileName(theEntry.Name);


                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // Path.GetFileName returns an empty string for directory entries whose
                        // names end in a separator, so those entries are skipped.
                        if (fileName != String.Empty)
                        {
                            // Every file entry is created at the same strOutputFile, so when an
                            // archive holds several files only the last one's contents remain.
                            using (FileStream streamWriter = File.Create(strOutputFile))
                            {

                                int size = 2048;
                                byte[] data = new byte[2048];
                                try
                                {
                                    while (true)
                                    {
                                        // Data is copied in 2048-byte chunks, and a Read that
                                        // returns 0 marks the end of the current entry.
                                        size = s.Read(data,0,data.Length);
                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.Write(ex.Message);
                                    return -1;
                                }
                            }
                        }

                    }
                    // This is also reached when the archive has no entries, in which case nothing
                    // is written.
                    return 0;
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return -1;
            }
        }

    }
}
