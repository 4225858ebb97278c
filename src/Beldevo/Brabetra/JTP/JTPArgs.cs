using System;

namespace Beldevo.Brabetra.JTP
{
	/// <summary>
	/// Binary serialization also needs the objects assigned to Product and Work to be serializable.
	/// </summary>
	[System.Serializable]
	public class Product121Args : EventArgs
	{
		//most workitem is attached to xfer job 
		public Beldevo.Workflow.Document.IDocItem Product
		{
			get;
			set;
		}

		public Beldevo.Workflow.Process.IWorkItem Work
		{
			get;
			set;
		}
	}
}
