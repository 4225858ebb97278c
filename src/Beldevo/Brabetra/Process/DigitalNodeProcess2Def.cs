namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 数码印刷 JTP 节点(类型 167..177)的处理; 其调用者只要 NodeProcessDef 的行为
    /// </summary>
    public class DigitalNodeProcess2Def : NodeProcessDef
    {
    }
}
