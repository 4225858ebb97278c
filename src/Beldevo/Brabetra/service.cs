/*
 * Declares a service contract whose single method, Process, takes no arguments and returns an
 * object.
 */
using System.Diagnostics;

using Beldevo;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra
{
	public interface IServerService
	{
        object Process();
	}
}
