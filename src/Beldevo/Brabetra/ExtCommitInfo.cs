/*
 * Four named integer constants with values 0 through 3, kept in one static class.
 */
namespace Beldevo.Brabetra
{
    public static class ExtCommitInfo
    {
        public const int PageRangeIndex = 0;
        public const int PageSplitIndex = 1;
        public const int ExportInxIndex = 2;
        public const int ExportStartNum = 3;
    }
}
