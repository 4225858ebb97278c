/*
 * Filters resources by turning the condition strings into one NCalc boolean expression for each
 * page and evaluating it. FilterResources takes the color mode, bounding box and original page
 * number from each resource. Page files give these directly, and type 8 loads its page through a
 * database lookup. GetCondition substitutes those values into the conditions, and the text is
 * appended in array order. Entries that start with no recognised prefix, such as connectives, pass
 * through unchanged. A PDF is kept only if every one of its pages passes; any other resource is
 * evaluated once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using Beldevo.Brabetra.Unit;
using System.Text.RegularExpressions;
using NCalc;
using System.Windows;
using System.Globalization;
using System.Security.Policy;


namespace Beldevo.Brabetra.Stock
{
	// 筛选器，筛选符合条件的资源
	public class FilterFlowResImp : Beldevo.Brabetra.Process.IFilterFlowRes {
		/// <summary>
		/// Builds the expression text for one page. Color mode becomes a numeric comparison, while
		/// page size and page number are evaluated here into literal true or false.
		/// </summary>
		private static string GetCondition(
			string[] conditions, int colorMode,
			float[] BBox, int pageNo
		) {
			// 包括彩色模式、页面尺寸、页码
			// 彩色模式:[colorMode]
			// 页面尺寸:[PageSize]>=A4,[PageSize]<>={Width:290,Height:210};[PageSize]>={A4};[PageSize]>={295,200}
			// 页码:[PageNo]<>{all}
			StringBuilder sb = new StringBuilder(2048);
			// BBox is read as x0, y0, x1, y1, so {0,0,595,842} gives w=595 and h=842.
			float w = BBox[2] - BBox[0];
			float h = BBox[3] - BBox[1];
			foreach (string condition in conditions) {
				// CMYK maps to 1 and GRAY to 0, with a case-sensitive match. For color mode 1,
				// "([ColorMode]<>GRAY)" becomes "(1<>0)".
				if (condition.StartsWith("([ColorMode]", StringComparison.CurrentCultureIgnoreCase)) {
					sb.Append(Regex.Replace(condition.Replace("CMYK", "1").Replace("GRAY", "0"), @"\[ColorMode\]", colorMode.ToString(), RegexOptions.IgnoreCase));
				} else if (condition.StartsWith("([PageSize]", StringComparison.CurrentCultureIgnoreCase)) {
					// Splits on single spaces and strips parentheses, so "([PageSize] >= A4)"
					// gives ["[PageSize]", ">=", "A4"]. The operator and the size must be
					// separated by spaces.
					var c = (from o in Regex.Split(condition, " ") select o.TrimStart().TrimEnd().Replace("(", "").Replace(")", "")).ToArray();
					SizeEnum se = SizeEnum.getSizeByName(c[2]);
					// Both < and <= compare strictly, and both dimensions must be smaller. An
					// operator outside these four appends nothing.
					if (c[1] == "<" || c[1] == "<=") {
						sb.Append(" (")
						.Append((w < se.getWidth().getValue()).ToString(CultureInfo.InvariantCulture).ToLower())
						.Append(" and " + (h < se.getHeight().getValue()).ToString(CultureInfo.InvariantCulture).ToLower())
						.Append(") ");
					} else if (c[1] == ">" || c[1] == ">=") {
						// True if either dimension is larger than the named size, for example
						// "(true or false)".
						sb.Append(" (")
						.Append((w > se.getWidth().getValue()).ToString(CultureInfo.InvariantCulture).ToLower())
						.Append(" or " + (h > se.getHeight().getValue()).ToString(CultureInfo.InvariantCulture).ToLower())
						.Append(") ");
					}
				} else if (condition.StartsWith("([PageNo]", StringComparison.CurrentCultureIgnoreCase)) {
					var c = (from o in Regex.Split(condition, " ") select o.TrimStart().TrimEnd().Replace("(", "").Replace(")", "")).ToArray();
					var se = new Selector(c[2], 10);
					// Appends true or false depending on whether the selector's page list contains
					// this page number.
					sb.Append(" ").Append(se.getSelectedPages().Contains(pageNo).ToString().ToLower());
				} else {
					sb.Append(" ").Append(condition).Append(" ");
				}
			}
			return sb.ToString();
		}



		// resources 可传入多种资源:PageFile.PDFFile.SrcFile 
		public List<IResource> FilterResources(string[] conditions, IResource[] resources) {
			//e.g. ([colorMode]<>GRAY) and ([PageSize]>={295,200}) and ([PageNo]<>{all})
			List<IResource> res = new List<IResource>();
			for (int i = 0; i < resources.Length; i++) {
				IResource resource = resources[i];
				byte type = resource.ResType;

				// If no branch fills these, color mode 0, an all-zero box and page 0 are
				// evaluated.
				int colorMode = 0;
				float[] BBox = new float[4];
				int orgPage = 0;

				if (type == ResType.PageFile) {
					PageFile page = resource as PageFile;
					colorMode = page.CopyInfo().ColorMode;
					BBox = page.CopyInfo().BBox;
					orgPage = page.Label.OrgPageNo;
				} else if (type == ResType.PageInPDF) {
					PageFile page = resource as PageFile;
					colorMode = page.CopyInfo().ColorMode;
					BBox = page.CopyInfo().BBox;
					orgPage = page.Label.OrgPageNo;
				} else if (type == 8) {
					using (var dbr = DBContext.Default()) {
						// A result of -1 means no page was found, so the defaults above are used.
						int pageID = dbr.PdfResourceID(resource.ID, resource.NodeID(), resource.JobID());
						if (pageID != -1) {
							var result = ResourceExtension.TryLoad(dbr,pageID);
							PageFile page = result as PageFile;
							colorMode = page.CopyInfo().ColorMode;
							BBox = page.CopyInfo().BBox;
							orgPage = page.Label.OrgPageNo;
						}
					}
				} else if (type == ResType.PDFFile) {
					bool samePage = true;
					PDFFile pdf = resource as PDFFile;
					// The whole PDF counts as CMYK if any page is CMYK. That shared mode is tested
					// together with each page's own box and number.
					colorMode = pdf.Pages.Any(o => { return o.CopyInfo().ColorMode == ColorMode.CMYK; }) ? ColorMode.CMYK : ColorMode.GRAY;
					foreach (PageFile page in pdf.Pages.ToList()) {
						float[] bbox = page.CopyInfo().BBox;
						orgPage = page.Label.OrgPageNo;
						// 每一页都符合才行
						string c = GetCondition(conditions, colorMode, bbox, orgPage);
						Expression e = new Expression(c);
						// The NCalc result is turned into a string and parsed back to bool.
						bool result = bool.Parse(e.Evaluate().ToString());
						// Stops at the first page that fails, and the PDF is then left out.
						if (!result) {
							samePage = false;
							break;
						}

					}
					if (samePage) res.Add(resources[i]);
				}
				// PDFs were already decided page by page above. Every other type, including
				// unknown ones, is evaluated once here.
				if (type != ResType.PDFFile) {
					string conditiona = GetCondition(conditions, colorMode, BBox, orgPage);
					Expression ea = new Expression(conditiona);
					bool resulta = bool.Parse(ea.Evaluate().ToString());
					if (resulta) res.Add(resources[i]);
				}
			}
			return res;
		}
	}
}
