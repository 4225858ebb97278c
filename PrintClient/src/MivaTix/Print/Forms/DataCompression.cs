/*
 * Converts a DataSet, a DataTable or any serializable object to a compressed byte array and back.
 * Each Compression method serializes its input into one memory buffer, then writes that buffer
 * through a DeflateStream into a second buffer. The matching Decompression method inflates the
 * bytes and deserializes straight from the inflating stream. Bytes must be read back by the
 * partner of the method that made them, because the binary and XML formats cannot read each
 * other's output.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace MivaTix.Print.Forms
{
    public class DataCompression
    {
        #region DataSet操作
        /// <summary>
        /// serialiaze and compress DataSet
        /// </summary>
        /// <param name="aOriginal">need serialize DataSet</param>
        /// <returns>compressed binary byte[]</returns>
        public static byte[] CompressionDataSet(DataSet aOriginal)
        {
            // Sets the format on the caller's DataSet, so the change stays after this call; binary
            // remoting format stores the row data compactly instead of as XML inside the
            // serialized graph.
            aOriginal.RemotingFormat = SerializationFormat.Binary;

            //serialize DataTable 
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lFormatter = new BinaryFormatter();
            MemoryStream lMemStream = new System.IO.MemoryStream();
            lFormatter.Serialize(lMemStream, aOriginal);
            // ToArray copies the whole buffer whatever the stream position, so the position left
            // by Serialize does not matter.
            Byte[] lData = lMemStream.ToArray();

            //compression byte[]
            MemoryStream lMemStreamOut = new MemoryStream();
            // Raw deflate with no gzip header, so the result is only readable by a DeflateStream.
            DeflateStream lDeflateStream = new DeflateStream(lMemStreamOut, CompressionMode.Compress);
            lDeflateStream.Write(lData, 0, lData.Length);
            // Close, not Flush, writes the final deflate block and also closes lMemStreamOut;
            // MemoryStream.ToArray still works on a closed stream, so the order Close then ToArray
            // gives complete output.
            lDeflateStream.Flush(); lDeflateStream.Close();
            return lMemStreamOut.ToArray();

        }


        /// <summary>
        /// unCompression byte[] to DataSet
        /// </summary>
        /// <param name="aBytes"> compressed binary byte[],CompressionDataSet() return</param>
        /// <returns>DataSet entity</returns>
        public static DataSet DecompressionDataSet(Byte[] aBytes)
        {
            MemoryStream lMemStreamIn = new MemoryStream(aBytes);
            lMemStreamIn.Seek(0, System.IO.SeekOrigin.Begin);

            // Inflates lazily as the formatter reads, so the decompressed data is never held as a
            // separate array.
            DeflateStream lDeflateStream = new DeflateStream(lMemStreamIn, CompressionMode.Decompress, true);
            BinaryFormatter lbinaryFormatter = new BinaryFormatter();
            // The cast throws InvalidCastException if the bytes hold another type, for example
            // output of CompressionDataTable or CompressionObject given a DataTable.
            return (DataSet)lbinaryFormatter.Deserialize(lDeflateStream);
        }

        #endregion


        #region DataTable操作

        /// <summary>
        /// serialiaze and compress DataTable
        /// </summary>
        /// <param name="aOriginal">need serialize DataTable</param>
        /// <returns>compressed binary byte[]</returns>
        public static byte[] CompressionDataTable(DataTable aOriginal)
        {
            // Same binary remoting switch as for DataSet, and it likewise stays set on the
            // caller's table.
            aOriginal.RemotingFormat = SerializationFormat.Binary;

            //serialize DataTable 
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lFormatter = new BinaryFormatter();
            MemoryStream lMemStream = new System.IO.MemoryStream();
            lFormatter.Serialize(lMemStream, aOriginal);
            Byte[] lData = lMemStream.ToArray();

            //compression byte[]
            MemoryStream lMemStreamOut = new MemoryStream();
            DeflateStream lDeflateStream = new DeflateStream(lMemStreamOut, CompressionMode.Compress);
            lDeflateStream.Write(lData, 0, lData.Length);
            lDeflateStream.Flush(); lDeflateStream.Close();
            return lMemStreamOut.ToArray();

        }


        /// <summary>
        /// unSerialiaze byte[] to DataTable
        /// </summary>
        /// <param name="aBytes"> compressed binary byte[],CompressionDataTable() return</param>
        /// <returns>DataTable entity</returns>
        public static DataTable DecompressionDataTable(Byte[] aBytes)
        {
            MemoryStream lMemStreamIn = new MemoryStream(aBytes);
            lMemStreamIn.Seek(0, System.IO.SeekOrigin.Begin);

            DeflateStream lDeflateStream = new DeflateStream(lMemStreamIn, CompressionMode.Decompress, true);
            BinaryFormatter lbinaryFormatter = new BinaryFormatter();
            // Only reads output of CompressionDataTable; bytes from CompressionXmlDataTable are
            // XML text, and BinaryFormatter fails on them.
            return (DataTable)lbinaryFormatter.Deserialize(lDeflateStream);
        }


        /// <summary>
        ///  unSerialiaze byte[] to DataTable Xml
        /// </summary>
        /// <param name="aBytes"> compressed binary byte[],CompressionXmlDataTable() return</param>
        /// <returns>DataTable entity</returns>
        public static DataTable DecompressionXmlDataTable(Byte[] aBytes)
        {
            MemoryStream lMemStreamIn = new MemoryStream(aBytes);
            lMemStreamIn.Seek(0, System.IO.SeekOrigin.Begin);

            DeflateStream lDeflateStream = new DeflateStream(lMemStreamIn, CompressionMode.Decompress, true);
            // Must use the same serializer type, typeof(DataTable), that CompressionXmlDataTable
            // used, so the root element matches.
            XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DataTable));
            return (DataTable)lXmlSerializer.Deserialize(lDeflateStream);
        }

        /// <summary>
        /// serialiaze and compress Xml DataTable
        /// </summary>
        /// <param name="aOriginal">need serialize DataTable</param>
        /// <returns>compressed binary byte[]</returns>
        public static byte[] CompressionXmlDataTable(DataTable aOriginal)
        {
            //serialize DataTable 
            XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DataTable));
            MemoryStream lMemStream = new System.IO.MemoryStream();
            // Writes the table as XML text, so the uncompressed size grows with column names
            // repeated per row; deflate then removes much of that repetition.
            lXmlSerializer.Serialize(lMemStream, aOriginal);
            Byte[] lData = lMemStream.ToArray();

            //compression byte[]
            MemoryStream lMemStreamOut = new MemoryStream();
            DeflateStream lDeflateStream = new DeflateStream(lMemStreamOut, CompressionMode.Compress);
            lDeflateStream.Write(lData, 0, lData.Length);
            lDeflateStream.Flush(); lDeflateStream.Close();
            return lMemStreamOut.ToArray();

        }

        #endregion

        #region Object操作
        /// <summary>
        /// serialiaze and compress Object
        /// </summary>
        /// <param name="aOriginal">need serialize Object</param>
        /// <returns>compressed binary byte[]</returns>
        public static byte[] CompressionObject(object aOriginal)
        {
            // The object graph must be marked serializable throughout, or Serialize throws before
            // anything is compressed.
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lFormatter = new BinaryFormatter();
            MemoryStream lMemStream = new System.IO.MemoryStream();
            lFormatter.Serialize(lMemStream, aOriginal);
            Byte[] lData = lMemStream.ToArray();

            //compression byte[]
            MemoryStream lMemStreamOut = new MemoryStream();
            DeflateStream lDeflateStream = new DeflateStream(lMemStreamOut, CompressionMode.Compress);
            lDeflateStream.Write(lData, 0, lData.Length);
            // As in the other methods, Close must come before ToArray or the trailing compressed
            // data is missing.
            lDeflateStream.Flush(); lDeflateStream.Close();
            return lMemStreamOut.ToArray();

        }

        /// <summary>
        /// unCompression byte[] to Object
        /// </summary>
        /// <param name="aBytes"> compressed binary byte[],CompressionObject() return</param>
        /// <returns>Object entity</returns>
        public static object DecompressionObject(byte[] aBytes)
        {
            MemoryStream lMemStreamIn = new MemoryStream(aBytes);
            lMemStreamIn.Seek(0, System.IO.SeekOrigin.Begin);

            DeflateStream lDeflateStream = new DeflateStream(lMemStreamIn, CompressionMode.Decompress, true);
            BinaryFormatter lbinaryFormatter = new BinaryFormatter();
            // Returns the graph as object; the caller casts it to the type that was passed to
            // CompressionObject.
            return lbinaryFormatter.Deserialize(lDeflateStream);
        }

        #endregion
    }
}
