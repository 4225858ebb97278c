/*
 * Describes a TIFF page as per-colour plate files, reached by colour name through the indexer,
 * HasColor, AddPlate and RemovePlate. It also reports bit depth, plate size and resolution.
 * ImageProperty groups those same five values in a serializable struct.
 */
using System;

namespace Beldevo.Workflow.Document
{
	/// <summary>
	/// TIFF文档的直通页面描迷信息
	/// </summary>
	public interface ITiffPage
	{
		// 页面所在文件
		string SourceFile { get; set; }

		// 页面在文档文件中的序号
		int PageNo { get; set; }

		// 按指定颜色返回分片文件信息
		PlateFile this[string color] { get; }

		// 此页面包含的颜色集
		string[] Colors { get; }

		// 页面是否套色
		bool Colored { get; }

		// 位深
		int BitPC { get; }

		// 单个分片的宽度
		int Width { get; }

		// 单个分片的高度
		int Height { get; }

		float ResX { get; }

		float ResY { get; }

		ImageProperty Property { get; set; }

		bool HasColor( string color );

		void Destroy();

		void AddPlate( PlateFile plate );

		void RemovePlate( string color );
	}

	[Serializable]
	public struct ImageProperty
	{
		public int Width;
		public int Height;
		public int BitPC;
		public float ResX;
		public float ResY;
	}
}
