/*
 * Integer ordering constants running from JDF at -10 up to Process at 20, with gaps left between
 * the values.
 */
namespace Beldevo.Brabetra.JTP.Screen
{
	public class WrapOrder
	{
		public const int JDF = -10;
		public const int DivLayout = 0;
		public const int Sheet = 10;
		public const int DivPresep = 16;
		public const int Process = 20;
	}
}
