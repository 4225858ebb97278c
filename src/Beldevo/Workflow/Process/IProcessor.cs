/*
 * IProcessor carries a settable name and description plus a type. IProductWithDA exposes a
 * document adapter.
 */
using System;

namespace Beldevo.Workflow.Process
{
	public interface IProcessor
	{
		string Name { get; set; }
		Type Type { get; }

		string Descript { get; set; }
	}

	public interface IProductWithDA
	{
		IDocAdapter Adapter { get; }
	}
}
