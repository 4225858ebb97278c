/*
 * Turns the rendered TIFF pages of an execution item into dot-file records, one per colour, each
 * carrying spot values, screening settings and curve names, and passes their IDs to the next
 * workflow node. Init hands a per-page callback to ExecHelper.OrderedFinish. That callback reads
 * the job settings on index 0 and converts each non-blank page. On a negative index it flows the
 * results onward and completes the operation. IDs collect in a job-wide list and in a page list
 * that per-page mode clears after each page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process.RIP.Ticket;

using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.Stock;
using Beldevo.RIP;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
	class WriteTIF2Dot
	{
		IExecItem _input;
		OperItem _oper;
		IDocAdapter _product;
		RipDict _dict;
		IDictionary _stepParam;
		ResInList _resIn;
		Dictionary<string, SpotPolicy> _spotRule;
		bool _bOverrideJobDotType;
		bool _bOverrideJobFreq;
		bool _bOverrideJobAngle;
		string _strAntiCure;
		bool _bOutputAfterPage;
		string[] _calib;

		/// <summary>
		/// Page inx is paired with the division at the same index, so the page and division lists
		/// must line up.
		/// </summary>
		ISheetFace FaceAt(int inx)
		{
			var input = (IDividedInput)this._input.Input;
			var divisionItem = input.Divided[inx];
			var divisionOrigin = (IDocItem)divisionItem.Origin;
			return (ISheetFace)divisionOrigin.ItemData;
		}

		public static void Init(IExecItem input, IDocAdapter product)
		{
			new WriteTIF2Dot().InitCommon(input, product);
		}

		void InitCommon(IExecItem input, IDocAdapter product)
		{
			ExecHelper.OrderedFinish(product, (o, inx) =>
				{
					// A negative index ends the run. All dot IDs, or in per-page mode whatever is
					// left in the page list, go to the next node, and the operation completes with
					// the input's status.
					if (inx < 0)
					{
						var procID = (int)_oper.ProcID;
						var result = (int)this._input.OperResult();
						if (!this._bOutputAfterPage)
						{
							Process.CommitHelper.FlowNext(_oper.NodeRowID, procID, result, this._dotRes);
						}
						else
						{
							Process.CommitHelper.FlowNext(_oper.NodeRowID, procID, result, this._dotPageRes);
						}

						_oper.Oper.Complete(this._input.Status);
						return;
					}
					else if (inx == 0)
					{
						// 初始化公共信息
						InitCommonInfo(input, product);
					}

					// The fields used below are set only when index 0 arrives, so later indexes
					// rely on it. Blank pages create no dot files and no per-page flow.
					if (o[inx] is BlankItem)
						return;

					ConvertTIF(o, inx);
					// In per-page mode each page's IDs are sent on and marked dot_plates at once.
					// The list is then cleared so the next page starts empty.
					if (this._bOutputAfterPage)
					{
						var procID = (int)_oper.ProcID;
						var result = (int)this._input.OperResult();
						Process.CommitHelper.FlowNext(_oper.NodeRowID, procID, result, this._dotPageRes);

						_oper.Oper.OpPageOver((uint)RunListStatus.dot_plates);

						this._dotPageRes.Clear();
					}
				});
		}

		void ConvertTIF(IDocAdapter product, int inx)
		{
			SetSheetNode(product, inx);
		}

		void SetSheetNode(IDocAdapter product, int inx)
		{
			var tiff = (ITiffPage)product[inx].ItemData;
			ISheetFace sheet = FaceAt(inx);

			// Infos are built in tiff.Colors order, because GenDotPage pairs dotInfo[i] with
			// Colors[i].
			var dotInfo = tiff.Colors
				.Select(color =>
				{
					var info = new DotFileInfo() { ProcID = (int)_oper.ProcID };
					SetSheetScreen(color, sheet, info);
					return info;
				}).ToList();

			using (Process.NodeLocker.LockResOut(_oper.NodeRowID))
			{
				GenDotPage(inx, tiff, dotInfo);
			}
		}

		void GenDotPage(int inx, ITiffPage tiff, List<DotFileInfo> dotInfo)
		{
			// Each record is found or created by a name built from the colorant's path and colour,
			// so a repeated name reuses its record. Changes are submitted before the ID is added
			// to both lists.
			DBExtension.AutoCommit(DBTrans.Snapshot(), db =>
			{
				for(int i = 0; i < tiff.Colors.Length; i++)
				{
					var color = tiff.Colors[i];
					var colorant = tiff[color];
					var pathName = colorant.PathName;

					var name = DotFile.BuildName(pathName, color);
					var res = db.LoadOrCreate<DotFile>(ResType.DotFile, name);
					res.SetInfo(dotInfo[i]);
					db.SubmitChanges();

					_dotRes.Add(res.ID);
					this._dotPageRes.Add(res.ID);
				}
			});
		}

		/// <summary>
		/// 查询色的SpotRule
		/// </summary>
		/// <param name="name"></param>
		/// <param name="item"></param>
		bool FindInSpotRule(string name, out SpotItem item)
		{
			// K starts at 1, so a spot found nowhere returns false with C=M=Y=0 and K=1.
			item = new SpotItem { K = 1 };
			if (this._spotRule == null)
				return false;

			// Rules are matched on their replaced name first. A match without cmyk stops this scan
			// and falls through to the lookup by key. For example, cmyk [0.1,0.3,0.9,0] gives
			// C=0.1, M=0.3, Y=0.9, K=0.
			foreach (var rule in this._spotRule.Values)
			{
				if (rule.replaced == name)
				{
					var cmyk = rule.cmyk;
					if (cmyk == null)
						break;

					item.SpotName = name;
					item.C = cmyk[0];
					item.M = cmyk[1];
					item.Y = cmyk[2];
					item.K = cmyk[3];
					return true;
				}
			}

			SpotPolicy hasName;
			if (this._spotRule.TryGetValue(name, out hasName))
			{
				var cmyk = hasName.cmyk;
				if (cmyk != null)
				{
					item.SpotName = name;
					item.C = cmyk[0];
					item.M = cmyk[1];
					item.Y = cmyk[2];
					item.K = cmyk[3];
					return true;
				}
			}

			return false;
		}

		void SetSheetScreen(string strColor, ISheetFace sheet, DotFileInfo info)
		{
			var colorNames = this._input.StepDict().Find<ColorantNames>().Names;
			if (colorNames.Contains(strColor) == false)
			{
				if (strColor.Equals("Gray"))
				{
					// 全黑
					info.SpotVal = new float[] { 0, 0, 0, 1 };
				}
				else
				{
					// The sheet's own spot list is checked first. A default item with a null
					// SpotName means no match, so the spot rules are tried next.
					var spot = sheet.SpotList.FirstOrDefault(o => o.SpotName == strColor);
					if (spot.SpotName == null)
					{
						// 在专色策略中查询
						FindInSpotRule(strColor, out spot);
					}

					info.SpotVal = new float[] { spot.C, spot.M, spot.Y, spot.K };
				}
			}

			// 设置网目属性
			var makePlates = (List<ScreenInfo>)this._stepParam[typeof(ScreenInfo)];
			// An entry for this exact colour wins over one with an empty Pane, which covers all
			// colours. With neither, the default entry gets type unexpected.
			var makePlate = makePlates.FirstOrDefault(o => o.Pane == strColor);//找特定分色
			if (makePlate.Pane == null)
			{
				makePlate = makePlates.FirstOrDefault(o => o.Pane == string.Empty);//找所有分色
				if (makePlate.Pane == null)
				{
					makePlate.Type = "unexpected";
				}
			}

			info.Screen = new ScreenParam()
			{
				Angle = makePlate.Angle,
				Frequency = makePlate.Frequency, 
				GrayscaleLevel = makePlate.GrayLevel,
				ScreeningFamily = makePlate.Type, 
				FrequencyPointSize = makePlate.FMPointSize
			};
			// Each override flag that is false replaces the configured value: the family becomes
			// custom, and the angle and frequency become -1.
			if (!this._bOverrideJobDotType)
				info.Screen.ScreeningFamily = "custom";
			if (!this._bOverrideJobAngle)
				info.Screen.Angle = -1;
			if (!this._bOverrideJobFreq)
				info.Screen.Frequency = -1;

			// 设置曲线属性
			info.curves = new CurveSetInfo()
			{
				IntendedCurveSet = _calib[0],
				TuneCurveSet = _calib[1],
				TransferCurveSet = _calib[2],
				DotGainCurveSet = _calib[3]
			};
		}

		void InitCommonInfo(IExecItem input, IDocAdapter product)
		{
			_input = input;
			_product = product;
			_oper = (OperItem)input.Origin;

			_dict = this._input.RipParam();
			_stepParam = this._input.StepParam();
			_resIn = (ResInList)_stepParam[typeof(ResInList)];
			_spotRule = (Dictionary<string, SpotPolicy>)_stepParam[PISpotPolicy.SpotRuleKey()];
			_strAntiCure = GenAntiCurve(this._dict);

			var jobInfo = (XmlElement)_oper.Root.SelectSingleNode(".//ScreeningParams");
			// bool.Parse throws on a missing attribute, because GetAttribute then returns an empty
			// string.
			_bOverrideJobDotType = bool.Parse(jobInfo.GetAttribute("FZ_overrideJobDotType"));
			_bOverrideJobFreq = bool.Parse(jobInfo.GetAttribute("FZ_overrideJobFreq"));
			_bOverrideJobAngle = bool.Parse(jobInfo.GetAttribute("FZ_overrideJobAngle"));
			_bOutputAfterPage = bool.Parse(jobInfo.GetAttribute("FZ_OutputAfterPage"));

			var interLock = (XmlElement)_oper.Root.SelectSingleNode(".//RunList[@ID='out_Dot']");
			interLock.SetAttribute("Status", "available");

			var curveMids = new string[] { "IntendedCurveSet", "TuneCurveSet", "TransferCurveSet", "DotGainCurveSet" };
			// calib keeps the order Intended, Tune, Transfer, DotGain, which SetSheetScreen reads
			// by index 0 to 3.
			var calib = curveMids.Select(s => GetTransfer(_oper.Root, s)).ToArray();

			var jdfInfo = (XmlElement)_oper.Jdf.SelectSingleNode(".//ScreeningParams");
			// With partial screening on and graphics using job curves, each graphics curve is
			// appended after a slash. For example, A.crv and B.crv give A.crv/B.crv, or A.crv/ if
			// the graphics curve has no path.
			if (jdfInfo.JDFBool("FZ_EnablePartialScreen") && jdfInfo.JDFInt("FZ_PartialScreenParams", 0) == (int)PartScreenParams.Graphic_JobCurves)
			{
				var curveG = new string[] { "GIntendedCurveSet", "GTuneCurveSet", "GTransferCurveSet", "GDotGainCurveSet" };
				calib = curveG.Select((s, inx) => calib[inx] + "/" + GetTransfer(_oper.Root, s)).ToArray();
			}

			_calib = calib;
		}

		static string GetTransfer(XmlElement root, string Name)
		{
			var guide = (XmlElement)root.SelectSingleNode(string.Format(".//{0}", Name));
			var strPath = guide.GetAttribute("Path");
			// An empty Path gives an empty name; otherwise the element's Name gets .crv appended,
			// so Std gives Std.crv.
			if (strPath.Length == 0)
				return string.Empty;

			return guide.GetAttribute("Name") + ".crv";
		}

		static string GenAntiCurve(RipDict dict)
		{
			var deviceDict = dict.DeviceDict();
			var deviceCurves = (IDictionary)deviceDict[RipDictKey.DeviceCurves];
			var strAntiCurver = string.Empty;
			if (deviceCurves == null)
			{
				return strAntiCurver;
			}

			// Each device curve adds one line with the ink name and its values in invariant
			// culture. For example, Cyan with 0 and 0.5 gives "Cyan [0 0.5]" and a newline.
			foreach (DictionaryEntry inkSet in deviceCurves)
			{
				var inkColor = (string)inkSet.Key;
				var arrayColor = (float[])inkSet.Value;
				var arrayValue = arrayColor.Select(f => f.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				strAntiCurver = strAntiCurver + string.Format("{0} [{1}]\n", inkColor, string.Join(" ", arrayValue));
			}

			return strAntiCurver;
		}

		static void GetInkFileSepSuff(string strColorMode, string strColor, string strSepChar, ref string strSepName)
		{
			// For any mode except DeviceGray (compared case-insensitively), the first character of
			// strSepChar is prefixed to a letter code or the colour name, so Magenta with _x gives
			// _M.
			if (string.Compare(strColorMode, "DeviceGray", true) != 0)
			{
				if (strColor.Equals("Cyan")) { strSepName = "C"; }
				else if (strColor.Equals("Magenta")) { strSepName = "M"; }
				else if (strColor.Equals("Yellow")) { strSepName = "Y"; }
				else if (strColor.Equals("Black")) { strSepName = "K"; }
				else if (strColor.Equals("Gray")) { strSepName = "G"; }
				else { strSepName = strColor; }
				strSepName = strSepChar[0] + strSepName;
			}
			else
			{
				strSepName = strSepChar;
			}
		}

		List<int> _dotRes = new List<int>();
		List<int> _dotPageRes = new List<int>();
	}
}
