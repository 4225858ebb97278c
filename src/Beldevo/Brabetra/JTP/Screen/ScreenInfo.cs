/*
 * Serializable screening parameters for a pane (type, angle, frequency, gray levels and dot
 * sizes), plus a list of colorant names.
 */
using System;

namespace Beldevo.Brabetra.JTP.Screen
{
	[Serializable]
	public struct ScreenInfo
	{
		public string	Pane;
		public string	Type;
		public float	Angle;
		public int		Frequency;
		public int		GrayLevel;
		public float	FMPointSize;	//调幅点直径
		public float	DotSizeLD;		//LD加网直径
		public float	DotSizeHD;		//HD加网直径
	}

	[Serializable]
	public struct ColorantNames
	{
		public string[]	Names;
	}
}
