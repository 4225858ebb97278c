/*
 * Contract that narrows a sequence of file paths to those kept.
 */
using System.Collections.Generic;

namespace Beldevo.Brabetra.Process
{
	public interface IHFFileFilter
	{
		IEnumerable<string> Filter(IEnumerable<string> files);
	}
}
