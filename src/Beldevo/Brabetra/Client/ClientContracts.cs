/*
 * Declares the WCF contract through which a client talks to the server, plus the message types it
 * carries. Request is a round trip that may fail with a ServerFault. PostRequest is one-way, so
 * the caller gets neither a reply nor a fault from it. Both operations are typed on the base
 * classes ClientRequest and ServerReturn, and each message class here derives from one of them.
 * Pairs such as ListPortal and RetListPortal match only by name. SessionMode.Required means the
 * binding in use must support sessions.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Beldevo.Brabetra.Client.PreviewSession;

namespace Beldevo.Brabetra.Client
{
	/// <summary>
	/// Defines a service contract that allows the client to
	/// exchange ClientRequest and ServerReturn messages with
	/// the server.
	/// </summary>
	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface IElecrocClient
	{
		/// <summary>
		/// Request information from the server.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServerFault))]
		ServerReturn Request(ClientRequest req);

		/// <summary>
		/// Send a one-way message to the server.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void PostRequest(ClientRequest req);
	}

	[DataContract]
	public class AddPortal : ClientRequest
	{
		/// <summary>
		/// Node containing the linkBox as a child
		/// </summary>
		[DataMember]
		public int NodeID;

		/// <summary>
		/// When <c>true</c>, searches for a pre-existing
		/// LinkBox, otherwise searches for HyperLinkDbArea
		/// containers. 
		/// </summary>
		[DataMember]
		public bool Lookup;
	}

	[DataContract]
	public class DelPortal : ClientRequest
	{
		[DataMember]
		public int NodeID;
	}

	[DataContract]
	public class GetConnectPortalID : ClientRequest
	{
		[DataMember]
		public int ConnectNodeID;
	}

	[DataContract]
	public class ListPortal : ClientRequest
	{ }

	[DataContract]
	public class RetListPortal : ServerReturn
	{
		[DataMember]
		public int[] Portal;

		[DataMember]
		public int[] RealNode;
	}
	[DataContract]
	public class ConnectPortal : ClientRequest
	{
		[DataMember]
		public int JobID;

		[DataMember]
		public int PortalID;
	}

	[DataContract]
	public class PageSubstituteRequest : ClientRequest
	{
		[DataMember]
		public string[] strOldList;
		[DataMember]
		public string[] strNewList;
		[DataMember]
		public int JobID;
		[DataMember]
		public string User;
	}

	[DataContract]
	public class GetPageSubstituteLog : ClientRequest
	{
		[DataMember]
		public int JobID;
	}

	[DataContract]
	public class RetPageSubstituteLog : ServerReturn
	{
		[DataMember]
		public string[] Log;
	}


	[DataContract]
	public class ClearPageSubstituteLog : ClientRequest
	{
		[DataMember]
		public int JobID;
	}


	[DataContract]
	public class GetNodeSubstituteLog : ClientRequest
	{
		[DataMember]
		public int JobID;

		[DataMember]
		public int[] NodeID;
	}

	[DataContract]
	public class RetNodeSubstituteLog : ServerReturn
	{
		[DataMember]
		public string[] Log;
	}

	[Serializable]
	public enum ResSortType
	{
		Natural,
		Name,
		Time,
		/// <summary>
		/// Values are not in declaration order: Natural, Name and Time take 0, 1 and 2,
		/// CustomPageType is fixed at 4 and Suface at 3, so code that casts or compares these as
		/// integers sees Suface before CustomPageType.
		/// </summary>
		CustomPageType = 4,
		/// <summary>按版面(印张、正反面); 代码未示其值, 取空着的 3</summary>
		Suface = 3
	}

	/// <summary>
	/// Marked Serializable instead of DataContract, so when sent inside RetListFileItems its fields
	/// are serialized by the rules for serializable types, without DataMember markers.
	/// </summary>
	[Serializable]
	public class FileItemInfo
	{
		public string FileName;
		public long Size;
		public DateTime DateModified;
	}

	[DataContract]
	public class ListFileItems : ClientRequest
	{
		/// <summary>
		/// An array, so one request can name several paths.
		/// </summary>
		[DataMember]
		public string[] PathName;
	}

	[DataContract]
	public class RetListFileItems : ServerReturn
	{
		[DataMember]
		public FileItemInfo[] FileInfos;
	}

	[DataContract]
	public class CreateComposeNode : ClientRequest
	{
		[DataMember]
		public int JobID;
	}

	[DataContract]
	public class RetCreateComposeNode : ServerReturn
	{
		[DataMember]
		public int NodeID;
	}

	[DataContract]
	public class DoCompose : ClientRequest
	{
		[DataMember]
		public int NodeID;

		[DataMember]
		public int[] ResID;

		[DataMember]
		public string strXmlPathName;
	}

	[DataContract]
	public class RetDoCompose : ServerReturn
	{
		[DataMember]
		public int Result;

		[DataMember]
		public int ComposeID;

		[DataMember]
		public string ComposerPreviewFullName;
	}

	[DataContract]
	public class WriteComposeRefIn : ClientRequest
	{
		[DataMember]
		public int NodeID;

		[DataMember]
		public int[] ResID;
	}

	[DataContract]
	public class RetComposeDongleCheck : ServerReturn
	{
		[DataMember]
		public int Result;
	}

	[DataContract]
	public enum AbortType
	{
		/// <summary>
		/// Every member is marked EnumMember because a data-contract enum transmits only marked
		/// members, so a new member without the marker cannot be sent.
		/// </summary>
		[EnumMember]
		AbortRunning,
		[EnumMember]
		AbortNotFinished
	}

	[DataContract]
	public enum ControlJTPCode
	{
		/// <summary>
		/// The same marking rule as AbortType applies here.
		/// </summary>
		[EnumMember]
		StartJTP,
		[EnumMember]
		StopJTP
	}
}
