/*
 * Turns "Resource" XML elements into ResourceBK records by branching on the type prefix of each
 * ResID ("Page", "Surface", "Dot" or "Pdl"). IDs come from the ResMap46 held in Context. Along the
 * way it collects mark resources and the dependencies from each placed resource to its surface. If
 * the first result is a Dot resource, the dots are grouped by parent element into page resources.
 * The dots and their dependencies are then queued as restore actions, and the pages are returned
 * in their place. Otherwise any mark and dependency actions are queued and the converted resources
 * are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.IO;

using Beldevo.Collections;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Restore46
{
	public class Convert46Res : IConvert46<ResourceBK>
	{
		public IKeyedFactory<Type, object> Context { get; set; }

		public IEnumerable<ResourceBK> Convert(IEnumerable<XElement> list)
		{
			var map = Context.Find<ResMap46>();
			var genMark = new List<ResourceBK>();
			var custMark = new List<ResourceBK>();
			var depends = new List<DependBK>();

			// ToList at the end runs this Select eagerly, so map, depends and the mark lists are
			// filled before the branches below read them.
			List<ResourceBK> res = list.Select(e =>
				{
					if (e.Name != "Resource") throw new NotSupportedException("only Resource expected.");
					var s = (string)e.Attribute("ResID");
					// ResID has the form "type:name", so "Page:a.pdf" gives t "Page" and n
					// "a.pdf". Without a colon, IndexOf returns -1 and Substring throws.
					var t = s.Substring(0, s.IndexOf(':'));
					var n = s.Substring(t.Length + 1);
					if (t == "Page")
					{
						var pdl = (string)e.Attribute("PDLFile");
						var f = @"\\Elecroc\00000001\" + n;
						var pno = (int)e.Attribute("PageNo");
						var bbox = ((string)e.Attribute("BBox")).Split().Select(o => ParseFloat(o)).ToArray();
						var fd = new PagePDFInfo { BBox = bbox, FileSize = (int)e.Attribute("FileSize") };
						fd.SepColor = e.Elements("Separation").Select(o => (string)o.Attribute("SeparationName")).ToArray();
						// A Spot child is required, and ToDictionary throws if two entries share a
						// Name.
						fd.Spots = e.Element("Spot").Elements("Entry").Select(o => new { Name = (string)o.Attribute("Name"), Value = (string)o.Attribute("Map") })
							.ToDictionary(o => o.Name, o => o.Value.Split().Select(s1 => ParseFloat(s1)).ToArray());

						var fn = Path.GetFileNameWithoutExtension(pdl);
						// Page resources get no ID from map and no dependencies.
						return new ResourceBK
						{
							DisplayInfo = fn + '\n' + pno,
							LastUpdate = DateTime.Parse((string)e.Attribute("LastUpdate")).ToBinary(),
							Name = PageFile.BuildName(f, 1),
							Tag = new XDocument().WriteToXML(fd),
							Type = 2
						};
					}
					else if (t == "Surface")
					{
						// A Content whose ResID has nothing after the colon is dropped; every
						// other one is registered in map.
						var cs = (from o in e.Elements("Content")
								 let s1 = (string)o.Attribute("ResID")
								 let rest = s1.Substring(s1.IndexOf(':') + 1)
								 let c = rest.Length == 0 ? null : new ContentObj
								 {
									 ResID = map.AddMap(s1),
									 CTM = (string)o.Attribute("CTM"),
									 ClipBox = (string)o.Attribute("ClipBox"),
								 }
								 where c != null
								 select c).Cast<PlaceObj>().ToList();

						var ms = e.Elements("Mark").Select(o =>
							{
								var f = (string)o.Attribute("File");
								var pno = 1;
								var pnoAttr = o.Attribute("FZ_PageNo");
								if (pnoAttr != null) pno = (int)pnoAttr;
								var clip = o.Attribute("ClipBox");
								float[] bbox;
								// If the mark has no ClipBox, the surface's BBox is used as its
								// box.
								if (clip != null) bbox = ((string)o.Attribute("ClipBox")).Split().Select(x => ParseFloat(x)).ToArray();
								else bbox = ((string)e.Attribute("BBox")).Split().Select(x => ParseFloat(x)).ToArray();
								var pd = new PagePDFInfo { BBox = bbox, FileSize = 0 };
								pd.SepColor = o.Elements("Separation").Select(x => (string)x.Attribute("SeparationName")).ToArray();
								pd.Spots = new Dictionary<string, float[]>();
								var fileid = map.AddMap(f);
								// IsConverted and AddConverted make each mark file produce one
								// resource per map, even when several surfaces place it.
								if (!map.IsConverted(fileid))
								{
									var r1 = new ResourceBK
									{
										ID = fileid,
										LastUpdate = DateTime.MinValue.ToBinary(),
										Name = PageFile.BuildName(f, pno),
										Tag = new XDocument().WriteToXML(pd),
									};

									// A rooted path becomes a type 161 entry restored as an
									// existing resource; a relative path becomes type 162 with
									// JobID 1.
									if (Path.IsPathRooted(f))
									{
										custMark.Add(r1);
										r1.Type = 161;
									}
									else
									{
										r1.Type = 162;
										r1.JobID = 1;
										genMark.Add(r1);
									}
									map.AddConverted(r1.ID);
								}

								return new MarkObj
								{
									ResID = fileid,
									CTM = (string)o.Attribute("CTM"),
									ClipBox = (string)o.Attribute("ClipBox"),
								};
							}).Cast<PlaceObj>().ToList();

						var objs = cs.Concat(ms);
						// Requires an ancestor Node element, because First throws otherwise.
						int nodeID = (int)e.Ancestors("Node").First().Attribute("NodeID");
						var side = (string)e.Attribute("Side");
						int sigNo = ParseNumber((string)e.Attribute("SigName"));
						int sheetNo = ParseNumber((string)e.Attribute("SheetName"));
						var fd = new SurfaceInfo
						{
							SigNo = sigNo,
							SheetNo = sheetNo,
							BBox = (string)e.Attribute("BBox"),
							IsBack = side != "Front" && side != "正面",
							Objs = objs.ToArray(),
						};
						// Without SurfaceName, the display name is the part of n after its last
						// backslash.
						var sfAttr = e.Attribute("SurfaceName");
						if (sfAttr != null) fd.DisplayName = (string)sfAttr;
						else fd.DisplayName = n.Substring(n.LastIndexOf('\\') + 1);

						var surface = new ResourceBK()
						{
							DisplayInfo = fd.DisplayName,
							ID = map.AddMap(s),
							LastUpdate = DateTime.MinValue.ToBinary(),
							Name = Surface.BuildName(nodeID, nodeID, sigNo, sheetNo, fd.IsBack),
							Tag = new XDocument().WriteToXML(fd),
							Type = 8,
						};
						// Each placed content or mark becomes a dependency from its resource ID to
						// this surface.
						foreach (var op in fd.Objs)
							depends.Add(new DependBK { Src = op.ResID, Dst = surface.ID, SrcStamp = DateTime.MinValue.ToBinary() });

						return surface;
					}
					else if (t == "Dot")
					{
						var f = n;
						var s1 = (string)e.Attribute("Separation");
						var r = new ResourceBK
						{
							ID = map.AddMap(s),
							DisplayInfo = null,
							JobID = 1,
							LastUpdate = DateTime.MinValue.ToBinary(),
							Name = DotFile.BuildName(f, s1),
							Tag = e,
							Type = 13,
						};
						return r;
					}
					else if (t == "Pdl")
					{
						// Pdl entries return null and are removed by the Where below.
						return null;
					}
					else throw new NotSupportedException("unrecognized Resource");
				}).Where(o => !(o == null)).ToList();

			// Only the first result's type is checked, so this branch handles the list as Dot
			// resources whose Tag is still the source element.
			if (res.Count > 0 && res[0].Type == 13)
			{
				var lis = Context.Find<List<IRestoreAction>>();
				var ls = res.GroupBy(
					o =>
					{
						// Dots that share the same parent XML element form one page group.
						var ofile = o.Tag.Parent;
						return ofile;
					})
					.Select(o =>
					{
						var p = o.Key.AncestorsAndSelf("OrigFile").First();
						var res2 = ((string)p.Attribute("Resolution")).Split().Select(s => ParseFloat(s)).ToArray();
						var bbox2 = ((string)p.Attribute("BBox")).Split().Select(s => ParseFloat(s)).ToArray();
						// Pixel size is resolution times BBox size in points over 72, rounded. For
						// example, 2400 dpi and 595.2 pt give 19840.
						var mi = new DotFilePageInfo
						{
							Width = (int)(res2[0] * bbox2[0] / 72f + 0.5f),
							Height = (int)(res2[1] * bbox2[1] / 72f + 0.5f),
							ResX = res2[0],
							ResY = res2[1],
							AntiCurve = (string)p.Attribute("AntiCurve"),
						};
						var x = o.First();
						// Needs the first dot's Name to split into at least two newline-separated
						// parts.
						var n = x.Name.Split('\n');

						var page = new ResourceBK
						{
							LastUpdate = DateTime.MinValue.ToBinary(),
							Name = DotFile.BuildPageName(n[0], n[1]),
							Tag = new XDocument().WriteToXML(mi),
							Type = 12,
						};
						page.DisplayInfo = null;
						page.ID = map.AddMap(page.Name);
						foreach (var d in o)
						{
							// The Tag is replaced only after grouping, because the grouping above
							// read it as an XElement.
							d.Tag = new XDocument().WriteToXML(ConvertDotFileInfo(d.Tag));
							depends.Add(new DependBK { Src = page.ID, Dst = d.ID, SrcStamp = DateTime.MinValue.ToBinary() });
						}
						return page;
					}).ToList();

				// Dots are restored through these actions and marked converted rather than
				// returned; the page list becomes the result.
				lis.Add(new RestoreDependAction { List = depends });
				lis.Add(new RestoreResourceAction { List = res });
				foreach (var o in res)
					map.AddConverted(o.ID);

				res = ls;
			}
			else if (depends.Count > 0)
			{
				var lis = Context.Find<List<IRestoreAction>>();
				// The existing-resource action is added only when rooted marks were found.
				if (custMark.Count > 0)
				{
					lis.Add(new RestoreExistingResAction { List = custMark });
				}
				lis.Add(new RestoreResourceAction { List = genMark });
				lis.Add(new RestoreDependAction { List = depends });
			}

			return res;
		}

		/// <summary>
		/// ProcID needs an ancestor Process element. A missing Angle, Frequency,
		/// FZ_FrequencyPointSize or FZ_GrayscaleLevel attribute makes its cast throw.
		/// </summary>
		private static DotFileInfo ConvertDotFileInfo(XElement e)
		{
			var info = new DotFileInfo
			{
				CIPName = (string)e.Attribute("CIPName"),
				curves = new CurveSetInfo
				{
					DotGainCurveSet = (string)e.Attribute("DotGainCurveSet"),
					IntendedCurveSet = (string)e.Attribute("IntendedCurveSet"),
					TransferCurveSet = (string)e.Attribute("TransferCurveSet"),
					TuneCurveSet = (string)e.Attribute("TuneCurveSet"),
				},
				ProcID = (int)e.Ancestors("Process").First().Attribute("ProcID"),
				Screen = new ScreenParam
				{
					Angle = (int)(float)e.Attribute("Angle"),
					Frequency = (int)e.Attribute("Frequency"),
					FrequencyPointSize = (float)e.Attribute("FZ_FrequencyPointSize"),
					GrayscaleLevel = (int)e.Attribute("FZ_GrayscaleLevel"),
					ScreeningFamily = (string)e.Attribute("ScreeningFamily"),
				},
			};
			info.HotFolderName = (string)e.Attribute("HotFolderName");
			info.HotFolderNodeID = (string)e.Attribute("HotFolderNodeID");
			info.JobName = (string)e.Attribute("JobName");
			info.JobType = (string)e.Attribute("JobType");
			var spot = (string)e.Attribute("SpotCMYK");
			if (!string.IsNullOrEmpty(spot))
				info.SpotVal = spot.Split().Select(s => ParseFloat(s)).ToArray();
			info.SurfaceName = (string)e.Attribute("SurfaceName");
			return info;
		}

		/// <summary>
		/// Uses the invariant culture, so "1.5" reads the same in every locale. Text that fails to
		/// parse yields 0.
		/// </summary>
		private static float ParseFloat(string str)
		{
			float value;
			float.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// Returns the trailing run of digits: "Sig12" gives 12 and "12" gives 12. "Sig" leads to
		/// int.Parse("") and a FormatException, and an empty string throws ArgumentException.
		/// </summary>
		private static int ParseNumber(string str)
		{
			for (int i = str.Length; i > 0; i--)
			{
				if (!char.IsDigit(str[i - 1]))
					return int.Parse(str.Substring(i));
			}
			if (str.Length > 0)
				return int.Parse(str);
			throw new ArgumentException("no digit");
		}
	}
}
