/*
 * Wraps a divided work item that carries a TIFF page into a GenericIJP2 input, captions it with
 * the source file name, and enqueues it. Before enqueuing, it marks whether the item starts or
 * ends the print run, using the PrintPageController from the step dictionary.
 */
using System;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Print.Print
{
	[Serializable()]
    public class WrapPrintTIF : Beldevo.Workflow.Process.WrapInputV
	{
		/// <summary>
		/// Ordinal
		/// </summary>
		public override int Ordinal
		{
			get
			{
                return 128;
			}
		}

        public override bool Wrap(object input, IEnqueue call)
		{
			IDividedWorkItem item = input as IDividedWorkItem;
			if (item == null)
				return false;

            Beldevo.Workflow.Document.ITiffPage docItem = ExecHelper.DocItemData<Beldevo.Workflow.Document.ITiffPage>(item);
            if(docItem == null)
        return false;

            item.Caption = docItem.SourceFile;//Tiff文件名

            var Content = new Beldevo.Workflow.Process.IJP.GenericIJP2();
            var _printController = Extension.StepDict(item).Find<PrintPageController>();

            Content.IsStart = _printController.IsPrintPageStart(item);
            // When the end test matches, it also latches the controller's finished flag.
            Content.IsEnd = _printController.IsPrintPageEnd(item);//判断页面标签
            item.Input = Content;

            call.Enqueue(item);
			return true;
		}
	}
}
