using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.Workflow;

namespace Beldevo.Workflow.Resource.RIP
{
    /// <summary>
    /// Rip资源实例接口
    /// </summary>
    public interface IResInstRip : IResInst,IResourceImp
    {
        /// <summary>
        /// COM Rip实例
        /// </summary>
        IRipFace COM_RipFace { get; }
        /// <summary>
        /// COM 字体管理器
        /// </summary>
        IRipFont COM_RipFont { get; }
        /// <summary>
        /// COM任务管理器
        /// </summary>
        IComHost COM_ComHost { get; }
        /// <summary>
        /// 版本信息对象
        /// </summary>
        RipVersion VersionInfo { get; }
        /// <summary>
        /// 硬件狗Id
        /// </summary>
        uint DongleID { get; set; }
        /// <summary>
        /// 模块名
        /// </summary>
        string ModuleName { get; set; }
        /// <summary>
        /// 拓宽拉细记录
        /// </summary>
        CMSModule ActiveCMS { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        uint Broken { get; }
        /// <summary>
        /// 终止工作
        /// </summary>
        void Kill();
        /// <summary>
        /// 加工指定块
        /// </summary>
        /// <param name="item">块</param>
        uint Process(ref RipItem item);


    }
    /// <summary>
    /// Bundles the instance with its COM Rip face and COM host in one handle; unlike IResInstRip,
    /// availability comes from IsBroken() as a bool.
    /// </summary>
    public interface IRipHandle
    {       
        IRipInst RipInst { get; }
        IRipFace RipFace { get; }
        IComHost COMHost { get; }
        bool IsBroken();
        void Kill();
        string TempDir { get; }
    }
    /// <summary>
    /// Holds only settable configuration (dongle id, module name, CMS record, temp root); the COM
    /// objects are reached through IRipHandle.
    /// </summary>
    public interface IRipInst : IResInst
    {
        uint DongleID{get;set;}
        string ModuleName{get;set;}
        CMSModule ActiveCMS{get;set;}
        /// <summary>
        /// Settable here, while IRipHandle.TempDir is read-only.
        /// </summary>
        string TempDirRoot{get;set;}

    }
}
