/*
 * Contract for a PDF color resource instance. It exposes the COM PDF color interface and its host,
 * a Process call taking the item by ref, an abort factory, and module status and version getters.
 */
namespace Beldevo.Workflow.Resource.PDFColor
{
    public interface IResInstPDFColor : IResourceImp,IResCOMHost,IResInst
    {
        //实例内的方法
        Beldevo.PDFColor.IPDFColorFace COM_PDFColorFace { get;}
        Beldevo.Interop.IComHost COM_ComHost { get;}

        uint DongleID { get; set;}
        string ModuleName { get; set;}

        Beldevo.PDFColor.IPCAbortAsync DefAsyncAbort();
        uint Process(ref Beldevo.PDFColor.PDFColorItem item);

        uint Broken { get; }	//!< 模块异常退出错误码
		uint BuildNo { get; }	//!< 模块BuildNo号
		string PCName { get; }	//!< 模块PDF Color名
		uint SerialNo { get; }	//!< 模块序列号
		Beldevo.PDFColor.PCVersion VersionInfo { get; }	//!< 模块版本信息
    }
}
