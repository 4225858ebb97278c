/*
 * Simple-proc adapter that wraps each item in a new PDFMergeProc and returns that merge's result
 * code.
 */
using Beldevo.Brabetra.JTP.SimpleJTP;

namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF {
	public class PDFProc: ISimpleProc {

		public int Process(SimpleHost hold, ref SimpleProcItem item) {
			PDFMergeProc merge = new PDFMergeProc(hold, ref item);
			return merge.Process();
		}
	}
}
