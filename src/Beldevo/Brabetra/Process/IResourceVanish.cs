using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 资源删除前后的通知
    /// </summary>
    public interface IResourceVanish
    {
        void PreVanish(Resource res);

        void PostVanish(Resource res);
    }
}
