/*
 * Declares a lookup that returns a preview image string for a resource ID.
 */
namespace Beldevo.Brabetra
{
    public interface ISurfaceService
    {
        string PreviewImage(int resID);
    }
}
