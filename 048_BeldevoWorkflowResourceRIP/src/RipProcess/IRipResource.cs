using Beldevo.RIP;
using Beldevo.Interop;

namespace Beldevo.Workflow.Resource.RIP
{
	/// <summary>
	/// 与RIP资源实例相关的信息接口
	/// </summary>
	public interface IResInstRip: IResInst, IRipSource
	{
		// 设备码
		uint DongleID { get; set; }
		// RIP模块文件名
		string ModuleName { get; set; }
		// 是否激活CMS
		CMSModule ActiveCMS { get; set; }
	}

	public enum CMSModule
	{
		None = 0, MS = 1 << 0, Kodak = 1 << 1, Konica = 1 << 2, GreTag = 1 << 4,
		All = MS | Kodak | Konica,
	}

}
