/*
 * Plain value pair holding a total count and a source path.
 */
namespace Beldevo.Brabetra.JTP
{
    public struct PageParam
    {
        public int totalCount;
        public string strSrcPath;
    }
}
