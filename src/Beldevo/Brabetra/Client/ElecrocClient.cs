using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client {
	public interface IFaultHandler {
		ServerFault Convert(Exception exp);
	}

	public interface IRequestHandler {
		ServerReturn Process(ClientRequest req);
	}

	public interface IResourceInfoHandler {
		ResInfoDetail DetailInfo(IResource res);

		IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent) where T : IResSortBox;
	}

	public interface IJobResHandler {
		IEnumerable<IResource> JobResAll(DBContext db, int jobID);
	}

	public interface IResSortBox {
		IResource Resource { get; }
	}

	public static class NodeCall {

		public delegate bool IsRunning(INode node);

		public delegate string GetNodeParam(INode node);

		public delegate void SetNodeParam(INode node, string param);
	}
}
