/*
 * Writes objects in order: begin an object, optionally by number, write string or byte content,
 * then end it.
 */
namespace Beldevo.PDFMark
{
    public interface IWritePDF
    {
        int BeginObj(int objnum);

        int BeginObj();

        void WriteContent(string content);

        void WriteContent(byte[] bytes);

        void EndObj();
    }
}
