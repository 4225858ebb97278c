/*
 * Empty, serializable event argument types for startup and shutdown notifications.
 */
using System;
namespace Beldevo.PlatformServices
{
	[Serializable]
	public class StartupEventArgs:EventArgs
	{}

	[Serializable]
	public class ShutdownEventArgs : EventArgs
	{ }
}
