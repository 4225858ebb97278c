/*
 * Entries are graded Info, Warning or Error. IExecLog exposes them as a list and accepts new ones
 * through WriteLog.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
	[Serializable]
	public enum LogType
	{
		Info,
		Warning,
		Error,
	}

	public interface IExecLog
	{
		IList<LogEntry> Entries { get; }
		void WriteLog( LogEntry entry );
	}
}
