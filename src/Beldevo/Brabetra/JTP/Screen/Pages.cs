/*
 * Holds page and spot-color data for sheet faces. SpotItem equality and hashing look only at the
 * spot name and ignore the CMYK values. SheetPage describes one placed page, and its SepList gives
 * the page's separations.
 */
using System;

namespace Beldevo.Brabetra.JTP.Screen
{
	[Serializable]
	public struct SpotItem : IEquatable<SpotItem>
	{
		public string	SpotName;
		public float	C;
		public float	M;
		public float	Y;
		public float	K;

		public override int GetHashCode()
		{
			return SpotName.GetHashCode();
		}

		public bool Equals(SpotItem other)
		{
			return 0 == string.Compare( SpotName, other.SpotName, true );
		}
	}

	[Serializable]
	public class SheetPage
	{
		public string	PathName	{ get; set; }
		public bool		IsDoc		{ get; set; }
		public bool		IsMark		{ get { return !IsDoc; } }
		public int		PageNo		{ get; set; }

		public float[]	ClipBox		{ get; set; }
		public float[]	CTM			{ get; set; }
		public float[]	BBox		{ get; set; }
		public SpotItem[] Spots		{ get; set; }
		public bool		IsTransparency{ get; set; }

		public string[]	SepList		{ get; set; }
		public bool		IsSep		{ get { return SepList.Length > 0; } }

		/// <summary>
		/// Separation pages follow PageNo in SepList order: with PageNo 4 and SepList {C,M,Y,K},
		/// "Y" gives 6, and an unlisted name gives -1.
		/// </summary>
		public int SepPageNo(string	sepName)
		{
			int index	= Array.IndexOf( SepList, sepName );
			if (index < 0)
				return index;
			return PageNo + index;
		}

		public int PDFVersion { get; set; }
	}

}
