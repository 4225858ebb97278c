/*
 * Converts objects to and from XML with XmlSerializer. SerializeToByte and SerializeToString write
 * through an XmlWriter whose encoding and declaration are chosen by the caller. Serialize and
 * Deserialize take an explicit type and are the pair the typed converters call. Both serializing
 * paths map an empty prefix to the empty namespace, so the root carries no xsi or xsd
 * declarations.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace FenneTec.Converters
{
    public class BaseConverter
    {
        public string SerializeToString(object obj, bool omitXmlDeclaration)
        {
            // UTF8Encoding(false) writes no byte order mark, so the returned string does not begin
            // with one.
            return SerializeToString(obj, omitXmlDeclaration, new UTF8Encoding(false));
        }
        public string SerializeToString(object obj, bool omitXmlDeclaration, Encoding userDefineEncoding)
        {
            return userDefineEncoding.GetString(SerializeToByte(obj, omitXmlDeclaration, userDefineEncoding));
        }

        public byte[] SerializeToByte(object obj, bool omitXmlDeclaration, Encoding userDefineEncoding)
        {

            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            MemoryStream stream = new MemoryStream();
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add("", "");
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.OmitXmlDeclaration = omitXmlDeclaration;
            xws.Encoding = userDefineEncoding;
            // The writer is disposed before ToArray so that its buffered output reaches the
            // stream.
            using (XmlWriter writer = XmlWriter.Create(stream, xws))
            {
                serializer.Serialize(writer, obj, xsn);
            }

            byte[] result = stream.ToArray();
            stream.Close();
            return result;

        }
        public byte[] Serialize(object obj, Type type)
        {
            Stream fStream = new MemoryStream();
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add("", "");
            XmlSerializer xs = new XmlSerializer(type);
            xs.Serialize(fStream, obj, xsn);
            fStream.Flush();

            int length = (int)fStream.Length;
            byte[] buffer = new byte[length];
            // Writing leaves the position at the end, so it is reset before the bytes are read
            // back.
            fStream.Seek(0, SeekOrigin.Begin);
            fStream.Read(buffer, 0, length);
            fStream.Close();
            return buffer;

        }
        public object Deserialize(byte[] bytes, Type type)
        {
            // Null or empty input returns null instead of reaching XmlSerializer.
            if (bytes != null && bytes.Length > 0)
            {
                Stream fStream = new MemoryStream();
                fStream.Write(bytes, 0, bytes.Length);
                fStream.Seek(0, SeekOrigin.Begin);
                XmlSerializer xs = new XmlSerializer(type);
                return xs.Deserialize(fStream);
            }
            else
                return null;
        }
    }
}
