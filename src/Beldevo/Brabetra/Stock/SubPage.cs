/*
 * Two enums are defined: sub-page kinds numbered 0 to 2 and extended-info keys numbered 0 to 2.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using Beldevo.Brabetra.Unit;
using NCalc;
using System.Data.Linq;
using System.Linq.Expressions;

namespace Beldevo.Brabetra.Stock
{
	public enum SubPageType
	{
		Page = 0, Impose, Compose
	}

	public enum ExtInfoKey
	{
		PartName = 0, ReplacedByName, Creep
	}

}
