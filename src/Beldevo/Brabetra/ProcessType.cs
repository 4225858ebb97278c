namespace Beldevo.Brabetra
{
    /// <summary>
    /// 流程中的编号: 作业内的节点编号从 StartNodeID 起(之前的是隐含节点)
    /// </summary>
    public enum ProcessType
    {
        StartNodeID = 193
    }
}
