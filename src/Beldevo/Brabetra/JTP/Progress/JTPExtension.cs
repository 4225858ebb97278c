/*
 * Holds an empty, serializable EventArgs type for progress events.
 */
namespace Beldevo.Brabetra.JTP.Progress
{
	using System;

	[Serializable]
	public class ProgressEvtArgs : EventArgs
	{
	}
}
