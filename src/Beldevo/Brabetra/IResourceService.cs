/*
 * Declares resource queries keyed by numeric ID or path: multi-page checks, origin info passed
 * back through an out parameter, and per-color dot display names.
 */
namespace Beldevo.Brabetra
{
    public interface IResourceService
    {
        bool MultiPage(int nResID);

        bool IsMultiPagePDF(string pathName);

        bool GetOriginName(string pathName, out PageResInfo info);

        DotDisplayName GetDotDisplayName(string pathName, string color);
    }
}
