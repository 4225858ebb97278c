/*
 * A serializable value type carrying a single fit-to-page flag.
 */
using System;

namespace Beldevo.Brabetra.JTP.Screen
{
	[Serializable]
	public struct DeviceFitToPage
	{
		public bool FitToPage;
	}
}
