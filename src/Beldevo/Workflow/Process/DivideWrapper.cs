/*
 * Input wrapper plugin that splits an incoming work item through an IDivideInput and starts the
 * resulting divided input on the host. The host is captured in Install, so Install must run before
 * Wrap.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
	[Serializable]
	public class DivideWrapper : IWrapInput, IPluginInit
	{
		IDivideInput _divide;
		IProcessHost _host;
		int _prior;

		public DivideWrapper(IDivideInput divide, int priority)
		{
			_divide = divide;
			_prior = priority;
		}

        #region IWrapInput Members

        public bool Acceptable(Type inputType)
        {
            return false;
        }

		public bool Wrap(object input, IEnqueue call)
		{
			IWorkItem item = input as IWorkItem;
			if (item != null)
			{
				IDividedInput div = _divide.Divide(item);
				if (div == null)
					return false;
				// The divided input is attached only when the item has no Input yet; an existing
				// Input is kept.
				if (item.Input == null)
					item.Input = div;

				div.StartDivide(_host);
				return true;

			}

			return false;
		}

		#endregion

		#region IPluginInit Members

		public void Install(IPlugSite site)
		{
			_host = site;

			site.RegisterRemovable(this);
			WrapInput.Find(site).Add(this, _prior);
		}

		public void Uninstall(IPlugSite site)
		{
			WrapInput.Find(site).Remove(this);
		}

		#endregion
	}
}
