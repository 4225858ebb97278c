/*
 * Indexed, countable collection of T whose Snapshot returns the items as an array.
 */
namespace Beldevo.Workflow.Process
{
	public interface IMultiProduct<T>
	{
		T this[int inx] { get; set; }
		int Count { get; }
		T[] Snapshot();
	}
}
