/*
 * Collects static helpers for the JTP code. They cover underscore-separated file-name handling:
 * escaping characters as '#'-prefixed hex bytes, stripping node-ID, extension, page and version
 * segments, and reading the page segment. They also give workflow shortcuts for step parameters,
 * operation results and resource unloading, tracing that tolerates a null source, and XML
 * attribute parsing with unit conversions. Two plugin classes hand a resource provider or a
 * TraceSource to a process host each time it raises Starting. The name helpers each split on '_'
 * and test segments with MatchPattern or the RemovedExt list, so they share one idea of a segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP
{
	/// <summary>
	/// A name is a list of segments separated by '_'; the Remove* methods keep the surviving
	/// segments in order and join them again with '_'.
	/// </summary>
	public static class SimplizedFileName
	{
		/// <summary>
		/// Replaces every character in NeedConvert, every control or space character (below 33) and
		/// every non-ASCII character (above 126) with its gb2312 bytes, each written as '#' plus
		/// two lowercase hex digits, and keeps all other characters; "a b" becomes "a#20b". An
		/// empty input throws, because Aggregate without a seed has no first element.
		/// </summary>
		public static string ConvertName(string SrcString)
		{
			return SrcString.ToCharArray().Select(c => 
			{
				if (NeedConvert.Contains(c) || c < 33 || c > 126)
				{
					string s = new string(c, 1);
					byte[] encodbytes = System.Text.Encoding.GetEncoding("gb2312").GetBytes(s);
					// A character that encodes to two bytes yields two groups, one per byte.
					return encodbytes.Select(b => "#" + string.Format("{0:x2}", Convert.ToInt32(b))).Aggregate((str, nextstr) => str + nextstr);
				}
				else
				{
					return c.ToString();
				}
			}).Aggregate((workingSentence, next) => workingSentence + next);
		}

		/// <summary>
		/// Drops leading segments that are positive integers without a leading zero and stops at
		/// the first segment that isn't one: "12_3_name_7" gives "name_7", and "0_name" is
		/// unchanged because "0" does not match.
		/// </summary>
		public static string RemoveNodeID(string s)
		{
			string[] strarray = s.Split('_');
			int ret = 0;
			for (ret = 0; ret < strarray.Length; ret++)
			{
				if (!IsNodeID(strarray[ret]))
				{
					break;
				}
			}
			// If every segment matched, ret equals the length and the count is zero, so the result
			// is an empty string.
			return string.Join("_", strarray, ret, strarray.Length - ret);
		}

		/// <summary>
		/// Removes every segment, at any position, that is in RemovedExt regardless of case:
		/// "job_PDF_p0001" gives "job_p0001". If every segment is removed, the seedless Aggregate
		/// throws.
		/// </summary>
		public static string RemoveExt(string s)
		{
			string[] strarray = s.Split('_');
			return strarray.Where(t => { return !IsRemovedExt(t); }).Aggregate((workingSentence, next) => workingSentence + "_" + next);
		}

		public static string RemovePageNumber(string s)
		{
			string[] strarray = s.Split('_');
			return strarray.Where(t => { return !IsPageNumber(t); }).Aggregate((workingSentence, next) => workingSentence + "_" + next);
		}

		/// <summary>
		/// Drops segments made of 'V' and exactly two digits, in either case, so "v01" and "V12" go
		/// but "V123" stays.
		/// </summary>
		public static string RemoveVersion(string s)
		{
			string[] strarray = s.Split('_');
			return strarray.Where(t => { return !IsVersionKey(t); }).Aggregate((workingSentence, next) => workingSentence + "_" + next);
		}

		/// <summary>
		/// Exactly 'p' followed by four digits, case-insensitive; "p001" and "p00001" don't match.
		/// </summary>
		public static bool IsPageNumber(this string s)
		{
			string pattern = "^p\\d{4}$";
			return MatchPattern(s, pattern);
		}

		public static bool IsNodeID(string s)
		{
			string pattern = "^[1-9]\\d*$";
			return MatchPattern(s, pattern);
		}

		/// <summary>
		/// Builds a new Regex on every call; the ^ and $ anchors in the callers' patterns make it
		/// test whole segments only.
		/// </summary>
		public static bool MatchPattern(string input, string pattern)
		{
			//RegexOptions:不区分大小写
			System.Text.RegularExpressions.Regex res = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (res.IsMatch(input))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Segment values, compared after lowercasing, that RemoveExt strips.
		/// </summary>
		private static readonly string[] RemovedExt = new string[] { "ps", "prn", "pdf", "eps", "ps2", "s2", "s72", "tif" };

		/// <summary>
		/// Printable ASCII characters that ConvertName escapes along with control and non-ASCII
		/// characters.
		/// </summary>
		private static readonly char[] NeedConvert = new char[]{
			(char)0x25, (char)0x28, (char)0x29, (char)0x3c, (char)0x3e, (char)0x5b, (char)0x5d, (char)0x7b, (char)0x7d, (char)0x2f , (char)0x23
		};

		/// <summary>
		/// Compares whole segments only, so "pdf" matches but "x.pdf" does not.
		/// </summary>
		public static bool IsRemovedExt(string exten)
		{
			string tempExt = exten.ToLower();
			return Array.Exists(RemovedExt, (s) => { if (s == tempExt) { return true; } return false; });
		}

		public static bool IsVersionKey(string s)
		{
			string pattern = "^V\\d{2}$";
			return MatchPattern(s, pattern);
		}

		/// <summary>
		/// Returns the last page segment with its 'p': "a_p0003_b_p0007" gives "p0007". With no
		/// such segment it returns "0000", which has no 'p'. The catch also turns a null input, on
		/// which Split throws, into "0000".
		/// </summary>
		public static string GetPageNum(string s)
		{
			try
			{
				string[] strarray = s.Split('_');
				IEnumerable<string> pageNumName = strarray.Where((name) => { if (IsPageNumber(name)) { return true; } return false; });
				if (pageNumName.ToArray().Length == 0)
				{
					return "0000";
				}
				return pageNumName.Last();
			}
			catch
			{
				return "0000";
			}
		}
	}

	/// <summary>
	/// If ExtPoint.Services supplies a provider for T, this plugin passes it to the host's filters
	/// on every Starting event. With no provider, Initiate returns without subscribing.
	/// </summary>
	[System.Serializable]
	public class PIResProvider<T> : Workflow.Process.IPlugin, Workflow.Process.IPluginInit
	{
		public void Initiate(Workflow.Process.IProcessHost host)
		{
			IResProvider<T> resProvider = ExtPoint.Services.ResProvider<T>();
			if (resProvider == null)
			{
				return;
			}
			// The provider is fetched once, so every Starting event passes the same instance.
			host.Starting += (o, a) =>
			{
				host.Filters().Feature<IResProvider<T>>(resProvider);
			};
		}

		public void Shutdown(Workflow.Process.IProcessHost host)
		{
		}

		public void Install(Workflow.Process.IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(Workflow.Process.IPlugSite site)
		{
		}
	}

	/// <summary>
	/// Workflow shortcuts for reading step parameters, turning item statuses into numeric operation
	/// results and reporting them to an IOper, unloading resources, and cleaning file names.
	/// </summary>
	public static class Extension
	{
		#region Workflow公共方法

		#region IExecItem/IWorkItem基本快捷方式 : StepParam()/StepDict()

		public static System.Collections.IDictionary StepParam(this Workflow.Process.IExecItem item)
		{
			// The cast throws InvalidCastException if the step parameter is not an IDictionary.
			return (System.Collections.IDictionary)item.Step.Parameter;
		}
		public static System.Collections.IDictionary StepParam(this Workflow.Process.IWorkItem item)
		{
			// Reads the step parameters of the item's Ancestor(). That ancestor must be an
			// IExecItem, or the cast throws.
			return ((Workflow.Process.IExecItem)item.Ancestor()).StepParam();
		}

		public static Workflow.Process.ContextDict StepDict(this Workflow.Process.IExecItem item)
		{
			// Requires the parameter to be a Hashtable, which is stricter than StepParam's
			// IDictionary, and wraps it in a new ContextDict on each call.
			return new Workflow.Process.ContextDict((System.Collections.Hashtable)item.Step.Parameter);
		}
		public static Workflow.Process.ContextDict StepDict(this Workflow.Process.IWorkItem item)
		{
			return ((Workflow.Process.IExecItem)item.Ancestor()).StepDict();
		}

		#endregion

		#region IWorkItem操作结果：ItemStatus -> OP_Result... 

		/// <summary>
		/// Error is checked before Abort, so a status carrying both flags gives 2.
		/// </summary>
		public static uint OperResult(this Workflow.Process.ItemStatus status)
		{
			if ((status & Workflow.Process.ItemStatus.Error) != 0) return 2u;
			if ((status & Workflow.Process.ItemStatus.Abort) != 0) return 1u;
			return 0u;
		}
		public static uint OperResult(this Workflow.Process.IWorkItem item)
		{
			return item.Status.OperResult();
		}
		public static void Complete(this IOper oper, Workflow.Process.ItemStatus status)
		{
			oper.OpOver(status.OperResult());
		}
		public static void Complete(this IOper oper, Workflow.Process.IExecution exec)
		{
			// Starts from Completed and ORs in every step's status, so one step with Error is
			// enough to make the reported result 2; Completed|Abort|Error gives 2.
			Workflow.Process.ItemStatus status
				= exec.Steps().Aggregate(Workflow.Process.ItemStatus.Completed, (status_, step) => status_ | step.Status());
			oper.Complete(status);
		}

		#endregion

		#region IWorkItem资源管理 : ResHold...

		//注：进入空闲状态时总是需要释放一次掉所有资源。
		public static void UnloadResource(this Workflow.Process.IProcessHost site)
		{
			// Each instance is unloaded only while its resource is held through SyncAcquire. The
			// finally releases the resource even when Unload throws, and that exception then ends
			// the loop.
			Workflow.Resource.IResCluster cluster = site.Find<Workflow.Resource.IResCluster>();
			foreach (Workflow.Resource.IResInst inst in cluster.Items)
			{
				Workflow.Resource.IResHold res = Workflow.Resource.SyncAcquire.Acquire(inst.Resource);
				try { inst.Unload(); }
				finally { res.Release(); }
			}
		}

		#endregion


		#endregion

		#region 文件名替换非法字符
		/// <summary>
		/// 将文件名中grd只允许的字符替换成下划线_
		/// </summary>
		public static string ValidFileName(this string strName)
		{
			// Each of the ten characters, '=' included, becomes '_', so "a:b=c?" gives "a_b_c_".
			// The order of the calls does not matter, because no call produces a character that a
			// later call replaces.
			string strValidFileName = strName.Replace('*', '_');
			strValidFileName = strValidFileName.Replace('?', '_');
			strValidFileName = strValidFileName.Replace('\\', '_');
			strValidFileName = strValidFileName.Replace('/', '_');
			strValidFileName = strValidFileName.Replace(':', '_');
			strValidFileName = strValidFileName.Replace('"', '_');
			strValidFileName = strValidFileName.Replace('|', '_');
			strValidFileName = strValidFileName.Replace('<', '_');
			strValidFileName = strValidFileName.Replace('>', '_');
			strValidFileName = strValidFileName.Replace('=', '_');
			return strValidFileName;
		}
		#endregion
	}

	/// <summary>
	/// These wrappers do nothing on a null TraceSource and swallow any exception from the trace
	/// call, so none of the Trace* methods throws to its caller.
	/// </summary>
	public static class TraceExtension
	{
		/// <summary>
		/// Returns whatever FindFilter yields for TraceSource; the Trace* methods below accept that
		/// result even when it is null.
		/// </summary>
		public static System.Diagnostics.TraceSource FindTrace(this Workflow.Process.IProcessHost host)
		{
			return host.FindFilter<System.Diagnostics.TraceSource>();
		}

		public static void TraceDeleteFail(this System.Diagnostics.TraceSource trace, string file)
		{
			if (trace == null)
			{
				return;
			}
			try
			{
				// Logged as an Error event with id 0.
				trace.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, string.Format("Fail delete file: {0}", file));
			}
			catch
			{
			}
		}

		public static void TraceSafe(this System.Diagnostics.TraceSource trace, System.Diagnostics.TraceEventType type, string info)
		{
			// Uses the numeric value of the event type as the id; TraceEventType.Error gives id 2.
			TraceSafe(trace, type, (int)type, info);
		}
		public static void TraceSafe(this System.Diagnostics.TraceSource trace, System.Diagnostics.TraceEventType type, int id, string info)
		{
			if (trace == null)
			{
				return;
			}
			try
			{
				trace.TraceEvent(type, id, info);
			}
			catch
			{
			}
		}

		public static void TraceSafe(this System.Diagnostics.TraceSource trace, System.Diagnostics.TraceEventType type, string format, params object[] args)
		{
			TraceSafe(trace, type, (int)type, format, args);
		}
		public static void TraceSafe(this System.Diagnostics.TraceSource trace, System.Diagnostics.TraceEventType type, int id, string format, params object[] args)
		{
			if (trace == null)
			{
				return;
			}
			try
			{
				trace.TraceEvent(type, id, format, args);
			}
			catch
			{
			}
		}

		/// <summary>
		/// TraceInformation writes an Information event with id 0, whereas TraceSafe with that type
		/// would use the type's value as the id.
		/// </summary>
		public static void TraceInfoSafe(this System.Diagnostics.TraceSource trace, string info)
		{
			if (trace == null)
			{
				return;
			}
			try
			{
				trace.TraceInformation(info);
			}
			catch
			{
			}
		}

		public static void TraceInfoSafe(this System.Diagnostics.TraceSource trace, string format, params object[] args)
		{
			if (trace == null)
			{
				return;
			}
			try
			{
				trace.TraceInformation(format, args);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Loads a TraceSource from Name and LogName when initiated, passes it to the host's filters on
	/// every Starting event and closes it on Stopped. LogName only takes effect if it is set before
	/// Initiate runs. If LoadTrace returns null, no handlers are attached.
	/// </summary>
	[System.Serializable]
	public class PITraceProvider : Workflow.Process.IPlugin, Workflow.Process.IPluginInit
	{
		public PITraceProvider(string name)
		{
			if (name == null)
			{
				// Name is required; LogName may stay null and is passed to LoadTrace as it is.
				throw new ArgumentException();
			}
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}

		public string LogName
		{
			get;
			set;
		}

		public void Initiate(Workflow.Process.IProcessHost host)
		{
			System.Diagnostics.TraceSource trace = TraceLoader.LoadTrace(Name, LogName);
			if (trace == null)
			{
				return;
			}
			host.Starting += (o, a) =>
			{
				host.Filters().Feature<System.Diagnostics.TraceSource>(trace);
			};
			host.Stopped += (o, a) =>
			{
				trace.Close();
			};
		}

		public void Shutdown(Workflow.Process.IProcessHost host)
		{
		}

		public void Install(Workflow.Process.IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(Workflow.Process.IPlugSite site)
		{
		}
	}

	/// <summary>
	/// Reads JDF XML attributes into typed values, with defaults for missing or unparsable input.
	/// Also converts lengths between millimetres, points (72 per inch) and pixels.
	/// </summary>
	public static class JDFExtension
	{
		public static int NodeRowID(this System.Xml.XmlElement root)
		{
			string id = root.GetAttribute("ID");
			// The ID is parsed after its first four characters, so "abcd42" gives 42. An ID
			// shorter than four characters, including a missing attribute (read as an empty
			// string), or a non-numeric remainder throws.
			return int.Parse(id.Substring(4));
		}
		/// <summary>
		/// 格式转换
		/// </summary>
		public static T JDFParse<T>(this System.Xml.XmlElement e, Func<System.Xml.XmlElement, T> parser)
		{
			return e.JDFParse(parser, default(T));
		}
		/// <summary>
		/// A null element yields defVal and the parser is not called; otherwise the parser's result
		/// is returned, even if it is null.
		/// </summary>
		public static T JDFParse<T>(this System.Xml.XmlElement e, Func<System.Xml.XmlElement, T> parser, T defVal)
		{
			if (e == null)
			{
				return defVal;
			}
			return parser(e);
		}
		/// <summary>
		/// The default comes from a factory that runs only when the element is null, so the default
		/// is built only when needed.
		/// </summary>
		public static T JDFParse<T>(this System.Xml.XmlElement e, Func<System.Xml.XmlElement, T> parser, Func<T> defVal)
		{
			if (e == null)
			{
				return defVal();
			}
			return parser(e);
		}
		public static void JDFParse(this System.Xml.XmlElement e, Action<System.Xml.XmlElement> parser)
		{
			if (e != null)
			{
				parser(e);
			}
		}
		/// <summary>
		/// The comparison ignores case, so "TRUE" and "True" give true; anything else, including a
		/// missing attribute, gives false.
		/// </summary>
		public static bool JDFBool(this System.Xml.XmlElement e, string name)
		{
			return string.Compare(e.GetAttribute(name), "true", true) == 0;
		}
		/// <summary>
		/// Only a missing or empty attribute yields the default; any other value that isn't "true",
		/// such as "yes", gives false.
		/// </summary>
		public static bool JDFBool(this System.Xml.XmlElement e, string name, bool bDefaultVal)
		{
			string value = e.GetAttribute(name);
			//判断属性是否存在
			if(string.IsNullOrEmpty(value))
			{
				return bDefaultVal;
			}
			return string.Compare(value, "true", true) == 0;
		}
		public static int JDFInt(this System.Xml.XmlElement e, string name)
		{
			return e.JDFInt(name, default(int));
		}
		/// <summary>
		/// Parses with the current culture; a missing, empty or non-integer attribute yields
		/// defVal, so "12.5" gives defVal.
		/// </summary>
		public static int JDFInt(this System.Xml.XmlElement e, string name, int defVal)
		{
			int nResult;
			if (int.TryParse(e.GetAttribute(name), out nResult))
			{
				return nResult;
			}
			return defVal;
		}
		public static float JDFFloat(this System.Xml.XmlElement e, string name)
		{
			return e.JDFFloat(name, default(float));
		}
		/// <summary>
		/// Parses with the invariant culture, so "0.5" reads as 0.5 on any machine; a failed parse
		/// yields defVal.
		/// </summary>
		public static float JDFFloat(this System.Xml.XmlElement e, string name, float defVal)
		{
			float nResult;
			if (float.TryParse(e.GetAttribute(name), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nResult))
			{
				return nResult;
			}
			return defVal;
		}
		/// <summary>
		/// An empty separator array makes Split cut at white space. Each piece that fails to parse,
		/// including the empty piece from a double space, becomes 0, because TryParse sets its out
		/// value to 0 on failure; "1 2  x" gives {1, 2, 0, 0}.
		/// </summary>
		public static float[] JDFFloatArray(this System.Xml.XmlElement e, string name)
		{
			float nResult;
			string[] strArray = e.GetAttribute(name).Split(new char[]{});
			float[] final = Array.ConvertAll(strArray, (s) => { Single.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nResult); return nResult;});
			return final;	
		}
		/// <summary>
		/// Works like the overload above, but with the caller's separators; a missing attribute
		/// gives the one-element array {0}.
		/// </summary>
		public static float[] JDFFloatArray(this System.Xml.XmlElement e, string name, char[] separa)
		{
			float nResult;
			String[] strArray = e.GetAttribute(name).Split(separa);
			float[] final = Array.ConvertAll(strArray, (s) => { Single.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nResult); return nResult;});
			return final;
		}

		/// <summary>
		/// Uses 25.4 mm per inch and 72 points per inch, so 25.4 mm gives 72 points.
		/// </summary>
		public static float MM2Point(this float f)
		{
			return f / 25.4f * 72f;
		}
		public static float Point2MM(this float f)
		{
			return f / 72f * 25.4f;
		}
		/// <summary>
		/// The cast truncates toward zero: 1.999 in at 100 dpi gives 199 px, not 200.
		/// </summary>
		public static int Inch2Pixel(this float f, float dpi)
		{
			return (int)(f * dpi);
		}
		public static int MM2Pixel(this float f, float dpi)
		{
			// Goes through inches: 25.4 mm at 300 dpi gives 300 px, and 72 pt at 300 dpi also
			// gives 300 px.
			return (f / 25.4f).Inch2Pixel(dpi);
		}
		public static int Point2Pixel(this float f, float dpi)
		{
			return (f / 72f).Inch2Pixel(dpi);
		}

		/// <summary>
		/// ALIGN_ON_32
		/// 
		/// Round up a value to the nearest 32-bit border
		/// </summary>
		/// <param name="val">Value to round</param>
		/// <returns>
		/// The rounded value, or val if
		///  it's already on a 32-bit border
		/// </returns>
		public static int Round32(this int val) 
		{ 
			// Adding 31 and then clearing the low five bits rounds up to a multiple of 32: 33
			// gives 64, 64 stays 64, and 0 stays 0.
			return (val+31) & (~31); 
		}
		public static uint Round32(this uint val) 
		{ 
			return (uint)((val+31) & (~31)); 
		}
	}
}
