/*
 * Sends Debug or Trace output to a size-capped text file by adding a TextWriterTraceListener over
 * the writer that OpenTraceFile returns.
 */
using System.Diagnostics;
using System.IO;


namespace Beldevo.Diagnostics
{
	//Debug类需要自己自定义。
	public sealed class DebugHelper
	{
		// 防止FileInfo的CreateText和AppendText引发异常，特设下面方法
		public static TextWriter OpenTraceFile(string file, int maxSize)
		{
			FileInfo fi = new FileInfo(Path.GetFullPath(file));
			// The path is resolved against the current directory. A file at or over maxSize is
			// overwritten from empty: with maxSize 1000, a 999-byte file is appended to but a
			// 1000-byte one is truncated.
			if (fi.Exists && fi.Length < maxSize)
			{
				return fi.AppendText();
			}
			else
			{
				return fi.CreateText();
			}
		}

		public static void SetDebug(string file, int maxSize)
        {
            TextWriter tr = OpenTraceFile(file, maxSize);
            Debug.Listeners.Add(new TextWriterTraceListener(tr));
        }

		public static void SetTrace(string file, int maxSize)
        {
            TextWriter tr = OpenTraceFile(file, maxSize);
            Trace.Listeners.Add(new TextWriterTraceListener(tr));
        }

		public static void FlushDebug()
		{
		}

		public static void FlushTrace()
		{
			Trace.Flush();
		}
	}
}
