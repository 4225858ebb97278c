namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 节点的流转服务; 各解析器都映射它, 其成员没有调用者
    /// </summary>
    public interface INodeProcessFlow : INodeService
    {
    }
}
