/*
 * Defines one face of a sheet: its names, the opposite-side index, a bounding box, its pages and
 * its spot colors.
 */
namespace Beldevo.Brabetra.JTP.Screen
{
	public interface ISheetFace
	{
		string	FaceName { get; set; }
		string	SideName { get; set; }
		int		OppositeSide  { get; set; }

		float[]	BBox { get; set; }
		SheetPage[] Pages { get; set; }
		SpotItem[]	SpotList { get; set; }
	}
}
