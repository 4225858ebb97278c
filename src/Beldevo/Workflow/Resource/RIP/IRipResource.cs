using Beldevo.RIP;
using Beldevo.Interop;

namespace Beldevo.Workflow.Resource.RIP
{
	// IResInstRip: duplicate of Beldevo.Workflow/Resource/RIP/IResInstRip.cs (the fuller copy is built)
#if DUPLICATE_IRESINSTRIP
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
#endif

	public enum CMSModule
	{
		None = 0, MS = 1 << 0, Kodak = 1 << 1, Konica = 1 << 2, GreTag = 1 << 4,
		All = MS | Kodak | Konica,
		// 以下各位的值未见于代码
		TYWF = 1 << 5, PDFInfo = 1 << 6, PDFDocVerify = 1 << 7,
		// 打样(RIPProof)与灰度打印(GrayPrint)的色彩管理, 值未见于代码
		RIP = 1 << 8, Gray = 1 << 9,
		// 033 的名称
		CMS_KODAK = Kodak, CMS_NONE = None,
	}

}
