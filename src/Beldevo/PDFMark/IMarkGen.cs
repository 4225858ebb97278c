/*
 * Collects info strings, then generates a mark file and returns its extent by reference.
 */
namespace Beldevo.PDFMark
{
    public interface IMarkGen
    {
        void AddMarkInfo(string info);

        bool GenerateMark(string MarkFileName, ref float[] MarkExtend);
    }
}
