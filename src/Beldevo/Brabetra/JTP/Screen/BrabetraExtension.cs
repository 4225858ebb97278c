/*
 * Escapes path and name strings, classifies a sheet face, splits its pages into document content
 * and marks, builds the face's output separation list, and keeps one CIPImages instance per
 * property bag. CIPImages() does a find-or-create under a lock on the bag, so callers going
 * through it get one instance stored under the CIPImages type key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.Screen
{
	public static class Extension
	{
		public static string PathPS(this string strPath)
		{
			// Doubles each backslash, so C:\a becomes C:\\a.
			return strPath.Replace( @"\", @"\\" );
		}

		public static string ValidName(this string strName)
		{
			// Backslashes are escaped before the parentheses, so the backslashes added on the next
			// two lines are not doubled again; "a(b)" becomes "a\(b\)".
			string strValid = strName.Replace( @"\", @"\\" );
			strValid		= strValid.Replace( @"(", @"\(" );
			strValid		= strValid.Replace( @")", @"\)" );
			return strValid;
		}

		public static bool IsBack(this ISheetFace sheet)
		{
			// The comparison ignores case, so "back" and "BACK" also count.
			return string.Compare( sheet.SideName, "Back", true ) == 0;
		}

		public static bool IsSep(this ISheetFace sheet)
		{
			// A face with no pages counts as not separated; otherwise only the first page's
			// SepList decides.
			if (sheet.Pages.Length == 0)
				return false;

			return sheet.Pages[0].IsSep;
		}

		public static bool HasOpposite(this ISheetFace sheet)
		{
			// A negative OppositeSide means there is no opposite face.
			return sheet.OppositeSide >= 0;
		}

		public static bool IsTransparency(this ISheetFace sheet)
		{
			foreach (var page in sheet.Pages)
			{
				if (page.IsTransparency)
					return true;
			}
			return false;
		}

		public static IEnumerable<SheetPage> Contents(this ISheetFace sheet)
		{
			return sheet.Pages.Where( o => o.IsDoc );
		}

		public static IEnumerable<SheetPage> Marks(this ISheetFace sheet)
		{
			return sheet.Pages.Where( o => o.IsMark);
		}

		public static string[] OutSepList(this ISheetFace sheet)
		{
			// The set collapses duplicate names across content pages; the order of the returned
			// array is not defined.
			var hashSep	= new HashSet<string>();
			foreach (var doc in sheet.Contents())
				hashSep.UnionWith( doc.SepList );
			foreach (var mark in sheet.Marks())
			{
				// The proof separation is added once if any mark page lists it; other mark
				// separations are not included.
				if (mark.SepList.Contains( "PROOF200402041614" ))
				{
					hashSep.Add( "PROOF200402041614" );
					break;
				}
			}
			return hashSep.ToArray();
		}

		public static void SetCIPImages(this IProperties tags, CIPImages val)
		{
			tags.Add( typeof(CIPImages), val );
		}

		public static CIPImages FindCIPImages(this IProperties tags)
		{
			object val		= null;
			if (tags.Find( typeof(CIPImages), ref val ))
				return (CIPImages)val;
			return null;
		}

		public static CIPImages CIPImages(this IProperties tags)
		{
			CIPImages val	= null;
			// The lock covers both the find and the add, so two callers cannot each create and
			// store their own instance.
			lock (tags)
			{
				val			= tags.FindCIPImages();
				if (val == null)
				{
					val		= new CIPImages();
					tags.SetCIPImages( val );
				}
			}
			return val;
		}

		public static void RemoveCIPImages(this IProperties tags)
		{
			tags.Remove( typeof(CIPImages) );
		}
	}
}
