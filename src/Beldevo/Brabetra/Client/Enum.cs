/*
 * Node status codes as plain int constants, not an enum type.
 */
namespace Beldevo.Brabetra.Client
{
	public static class NodeStatus
	{
		public const int Idle		= 0;
		public const int Running	= 1;
		public const int Error		= 2;
		public const int Invalid	= 3;
	}
}
