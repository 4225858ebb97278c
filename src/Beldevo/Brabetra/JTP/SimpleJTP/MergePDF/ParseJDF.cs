/*
 * Reads a JDF ticket into merge models. ParsePages lists the input pages from the in_Page run
 * list. ParseSigs builds signatures whose faces place content and mark objects, resolving each Ord
 * against the in_Page or in_Mark layout elements. TotalFileSize sums the sizes of the distinct
 * referenced files, and GetOutPutPath asks the system path service for the job's page folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;
using Microsoft.Win32;




namespace Beldevo.Brabetra.JTP.SimpleJTP.MergePDF
{
    public static class ParseJDF {
        public static MergePage[] ParsePages(OperItem oper) {
            var root = oper.Jdf.DocumentElement;

            var pageXPath = ".//" + "RunList"+"[@" + "ID"+"=" + "'in_Page'" + "]";
            var pageRunList = root.SelectSingleNode(pageXPath);
            var FileSpecList = pageRunList.SelectNodes(".//" + "FileSpec");

            MergePage[] pages = FileSpecList.Cast<XmlElement>()
                .Select((e) => {
                    MergePage page = new MergePage();
                    page.PathName = e.GetAttribute("FileName");
                    // int.Parse throws on a missing or non-numeric SepNo, even for specs whose
                    // empty FileName would have them dropped.
                    page.PageNumber = int.Parse(e.GetAttribute("SepNo"));
                    if (page.PathName.Length == 0) {
                        return null;
                    }

                    return page;
                })
                    .Where(e => e != null).ToArray();

            return pages;
        }

        public static MergeSig[] ParseSigs(OperItem oper) {
            var root = oper.Jdf.DocumentElement;

            var pageXPath = ".//" + "RunList"+"[@" + "ID"+"=" + "'in_Page'" + "]";
            var pageRunList = root.SelectSingleNode(pageXPath);
			var pages = pageRunList.SelectNodes(".//" + "LayoutElement");

			var markXPath = ".//" + "RunList" + "[@" + "ID" + "=" + "'in_Mark'" + "]";
			var markRunList = root.SelectSingleNode(markXPath);
			// With no in_Mark run list, marks is null, so any MarkObject on a face then fails
			// inside ReadPlaceObj.
			var marks = markRunList == null ? null : markRunList.SelectNodes(".//" + "LayoutElement");

			var layout = root.SelectSingleNode(".//" + "Layout" + "[@" + "ID" + "=" + "'in_Layout'" + "]");
			var SigList = layout.SelectNodes(".//" + "Signature");

			MergeSig[] sigs = SigList.Cast<XmlElement>().Select(delegate(XmlElement e) {
				var sig = new MergeSig();
				sig.SigName = e.GetAttribute("Name");

				var SheetSurfaceList = e.SelectNodes(".//" + "Sheet" + "/" + "Surface");
				sig.Faces = SheetSurfaceList.Cast<XmlElement>().Select((face) =>
					GetMergeFace(face, pages, marks)).ToArray();

				return sig;
			}).ToArray();

			return sigs;
		}

		public static long TotalFileSize(MergePage[] pages) {
			try {
				// Any failure, such as a missing file, returns long.MaxValue instead of a partial
				// sum; Distinct removes repeats using MergePage's equality.
				return pages.Distinct().Where(page => !String.IsNullOrEmpty(page.PathName)).Select(page => {
					var fileInfo = new FileInfo(page.PathName);
					return fileInfo.Length;
				}).Sum();
			} catch {
				return long.MaxValue;
			}
		}

		public static long TotalFileSize(MergeSig[] sigs) {
			try {
				return sigs.SelectMany(sig => sig.Faces)
					.SelectMany(face => face.Pages)
					.Distinct()
					.Where(page => !String.IsNullOrEmpty(page.PathName)).Select(page => {
						var fileinfo = new FileInfo(page.PathName);
						return fileinfo.Length;
					}).Sum();
			} catch {
				return long.MaxValue;
			}
		}

		/// <summary>
		/// Content objects come first and marks follow; placements whose file name is empty are
		/// dropped.
		/// </summary>
		static MergeFace GetMergeFace(XmlElement face, XmlNodeList pages, XmlNodeList marks) {
			var mf = new MergeFace();
			mf.BBox = face.JDFFloatArray("SurfaceContentsBox");
			mf.FaceName = face.GetAttribute("Name");
			mf.SideName = face.GetAttribute("Side");

			var contents = face.SelectNodes(".//" + "ContentObject");
			var _marks = face.SelectNodes(".//" + "MarkObject");
			mf.Pages = contents.Cast<XmlElement>().Select((e) => ReadPlaceObj(e, pages, true))
				.Concat(_marks.Cast<XmlElement>().Select((e) => ReadPlaceObj(e, marks, false)))
				.Where(e => e != null).ToArray();

			return mf;
		}

		static MergePage ReadPlaceObj(XmlElement obj, XmlNodeList elements, Boolean isDoc) {
			var place = new MergePage();
			place.IsDoc = isDoc;
			place.ClipBox = obj.JDFFloatArray("ClipBox");
			place.CTM = obj.JDFFloatArray("CTM");
			// Ord is a zero-based index into the matching layout-element list; for example, Ord 2
			// picks the third in_Page element.
			var i = int.Parse(obj.GetAttribute("Ord"));
			var layoutElem = (XmlElement)elements[i];
			var fileSpec = (XmlElement)layoutElem.SelectSingleNode("FileSpec");
			place.PathName = fileSpec.GetAttribute("FileName");

			if (place.PathName.Length == 0) {
				return null;
			}

			// 进入此逻辑的场景： 细线为自定义时，bLockOrg置为0
			if (!isDoc && !IsImpCustomMark(place.PathName)) {
				place.bLockOrg = 1;
			}
			else {
				place.bLockOrg = 0;
			}

			place.BBox = layoutElem.JDFFloatArray("ClipPath");
			return place;
		}

		public static Boolean IsImpCustomMark(string markpath) {
			// Example: C:\Job\Marks\line.pdf gives the directory C:\Job\Marks, whose last segment
			// is Marks, so the result is true; the comparison ignores case.
			var partpath = Path.GetDirectoryName(markpath);
			var parentdir = partpath.Substring(partpath.LastIndexOf('\\') + 1);
			return (String.Compare(parentdir, "Marks", true) == 0);
		}

		public static string GetOutPutPath(OperItem oper) {
			var server = Environment.MachineName;
			// A missing key or a null Server value throws; the key is closed in the finally block
			// even when reading fails.
			var reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Brabetra");
			if (reg == null) {
				throw new Exception("Unexpected !");
			}

			try {
				server = (string)reg.GetValue("Server", "");
				if (server == null) {
					throw new Exception("Unexpected !");
				}
			} finally {
				reg.Close();
			}

			// The returned path comes only from the system path service, looked up by the job ID.
			var path = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)oper.JobID);

			return path;
		}
	}
}
