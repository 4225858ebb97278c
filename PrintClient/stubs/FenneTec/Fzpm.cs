// Stand-in for fzpm.dll (FZ_MergePDFs, the native PDF merger of the Adobe print mode): decrypts the merge
// rule with the key and lays each output page's source pages on it in order with iTextSharp, as the PDFC
// mode of BeldevoMergeAction does; answers the library's error codes.
using System;
using System.IO;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FenneTec
{
    public class Fzpm
    {
        public static int FZ_MergePDFs(string xml_stream, int xml_len, string key)
        {
            XmlDocument rule = new XmlDocument { XmlResolver = null };
            try
            {
                rule.LoadXml(new Encryption.Decryption().UncrypKey(xml_stream.Substring(0, xml_len), key));
            }
            catch (XmlException)
            {
                return 0x10000001;
            }
            XmlNode output = rule.SelectSingleNode("/PMConfigs/Output");
            if (output == null || output.Attributes["Name"] == null)
            {
                return 0x10000002;
            }
            XmlNodeList pages = rule.SelectNodes("//OutputPage");
            if (pages.Count == 0)
            {
                return 0x10000003;
            }
            Document doc = new Document();
            using (Stream stream = new FileStream(output.Attributes["Name"].Value, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, stream);
                doc.Open();
                PdfContentByte cb = writer.DirectContent;
                foreach (XmlNode page in pages)
                {
                    doc.NewPage();
                    foreach (XmlNode source in page.SelectNodes("File"))
                    {
                        if (source.Attributes["PageIndex"] == null)
                        {
                            doc.Close();
                            return 0x10000005;
                        }
                        PdfReader reader = Open(source.Attributes["Name"].Value);
                        int index = int.Parse(source.Attributes["PageIndex"].Value);
                        if (index < 1 || index > reader.NumberOfPages)
                        {
                            doc.Close();
                            return 0x10000007;
                        }
                        cb.AddTemplate(writer.GetImportedPage(reader, index), 0, 0);
                    }
                }
                doc.Close();
            }
            return 0;
        }

        private static PdfReader Open(string aFile)
        {
            try
            {
                return new PdfReader(aFile, System.Text.Encoding.ASCII.GetBytes("PDF_PASSWORD_PLACEHOLDER"));
            }
            catch (iTextSharp.text.exceptions.BadPasswordException)
            {
                return new PdfReader(aFile);
            }
        }
    }
}
