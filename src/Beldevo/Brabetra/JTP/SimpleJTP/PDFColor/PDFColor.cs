/*
 * Implements the ISimpleProc entry point by building a PDFColorProc from the host and work item
 * and returning its Process result.
 */
using Beldevo.Workflow;
using Beldevo.Workflow.Resource.PDFColor;
using Beldevo.PDFColor;


namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	/// <summary>
	/// 流程对象,完成整个流程的接口JTP，任何处理都可以放在这个类中
	/// </summary>
	public class PDFProc : ISimpleProc
	{

		#region ISimpleProc 成员

		public int Process(SimpleHost hold, ref SimpleProcItem item)
		{
			PDFColorProc pdfclor_Proc = new PDFColorProc(hold, ref item);
			return pdfclor_Proc.Process();
		}

		#endregion
	}

    

	

    
}
