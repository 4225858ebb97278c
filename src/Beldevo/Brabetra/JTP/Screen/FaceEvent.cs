/*
 * Defines serializable event-argument types. Two of them carry only a work item through the
 * abstract FaceEventArgs base. The others carry duplicate and unique color names, a reload result
 * with an error and a handled flag, a product with its work item and status, or a JTP id with a
 * slave RIP host.
 */
using System;

using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Screen
{
	[Serializable]
	public abstract class FaceEventArgs : EventArgs
	{
		public IWorkItem WorkItem { get; set; }

		protected FaceEventArgs()
		{}
	}

	[Serializable]
	public class NoOutputArgs : FaceEventArgs
	{
		public NoOutputArgs() : base()
		{}
	}

	[Serializable]
	public class ModeNotCMYKArgs : FaceEventArgs
	{
		public ModeNotCMYKArgs() : base()
		{}
	}

	[Serializable]
	public class DupColorNameArgs : EventArgs
	{
		public string[] Colors;
		public string[] Unique;
	}

	[Serializable]
	public class RipReloadArgs : EventArgs
	{
		public int Result	{ get; set; }
		public Exception Error	{ get; set; }

		public bool Handled	{ get; set; }
	}

	[Serializable]
	public class RipProductArgs : EventArgs
	{
		public IDocItem Product { get; set; }
		public IWorkItem Work { get; set; }
		public ItemStatus Result { get; set; }
	}

	[Serializable]
	public class JTPInitArgs : EventArgs
	{
		public uint JtpID { get; set; }
		public IProcessHost SlaveRIP { get; set; }
	}
}
