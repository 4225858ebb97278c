/*
 * Pairs Enter with Leave, passing the state that Enter returns back to Leave.
 */
#region Using directives

using Beldevo.Ghost.Persist;

#endregion

namespace Beldevo.PlatformServices
{
    // 该部分用于重进入的判断. 由进入点的对象自己判断是否要重进入.
    public interface IEnterRoutine
    {
        object Enter();
        void Leave(object state);
    }
}
