using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client.PreviewSession
{
	/// <summary>
	/// Under DataContract only DataMember fields are serialized; a field added without the
	/// attribute is silently dropped from the request.
	/// </summary>
	[DataContract]
	public class CreateDotImage : ClientRequest
	{
		[DataMember]
		public int SessionID;

		[DataMember]
		public int[] Rect;
	}

	[DataContract]
	public class CreateThumbImage : ClientRequest
	{
		/// <summary>
		/// Session id
		/// </summary>
		[DataMember]
		public int SessionID;

		/// <summary>
		/// Thumbnail horizontal dimension.
		/// </summary>
		[DataMember]
		public int ResXY;

		/// <summary>
		/// Portion of thumbnail used relative to thumbnail size.
		/// </summary>
		[DataMember]
		public int[] Rect;
	}

	/// <summary>
	/// Member names default to field names, so renaming a field changes its serialized name.
	/// </summary>
	[DataContract]
	public class ComposeThumbImg : ClientRequest
	{
		/// <summary>
		/// Path of tiff to copy
		/// </summary>
		[DataMember]
		public string TiffPathName;

		/// <summary>
		/// Path to copy the image to.
		/// </summary>
		[DataMember]
		public string DestPath;

		/// <summary>
		/// Name to rename the image to
		/// </summary>
		[DataMember]
		public string ThumbName;

		[DataMember]
		public string[] Colors;
	}
}
