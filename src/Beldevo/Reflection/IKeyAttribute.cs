/*
 * Exposes a typed Key through which an attribute identifies itself.
 */
namespace Beldevo.Reflection
{
    // 获得属性的标识
    public interface IKeyAttribute<T>
    {
        T Key { get; }
    }
}
