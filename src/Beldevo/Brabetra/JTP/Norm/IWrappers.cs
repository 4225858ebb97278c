/*
 * Wraps a work item for preview rendering. Only items whose origin is a doc item of type PDFPage
 * are accepted: their input is replaced by a new PreviewPart and they are enqueued. Anything else
 * is refused with false.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Beldevo.Brabetra;
using Beldevo.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource;
using Beldevo.RIP;
using Beldevo.PDF;
using Beldevo.Brabetra.PDFPreview;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.Norm
{
	/// <summary>
	/// 实现预览功能（PreviewDoc.m_bGenPreview标识是否产生预览文件）
	/// </summary>
	[Serializable]
	public class WrapInputPDFPrev : IWrapInput
	{
		public bool Acceptable(Type inputType)
		{
            // Returns false for every type, so only the checks in Wrap decide.
            return false;
		}

		public bool Wrap(object input, IEnqueue call)
		{
			IWorkItem item = input as IWorkItem;
			if (item == null) return false;

			IDocItem page = item.Origin as IDocItem;
			if (page == null) return false;
            if (page.ItemType != typeof(PDFPage))
                return false;

            PreviewPart instance = new PreviewPart();
            item.Input = instance;
            call.Enqueue(item);
	        return true;
		}
	}
}
