/*
 * Event data that carries the changed ItemStatus bits, set once in the constructor.
 */
using System;


namespace Beldevo.Workflow.Process
{
	[Serializable]
	public class ItemStatusChangedArgs : EventArgs
	{
		private ItemStatus _bits;

		#region Properties

		public ItemStatus Changed
		{
			get { return _bits; }
		}

		#endregion

		#region Methods

		public ItemStatusChangedArgs(ItemStatus bits)
		{
			_bits = bits;
		}

		#endregion
	}
}
