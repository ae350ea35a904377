/*
 * Kinds of composite node in an AI behaviour tree: selector, sequence and parallel.
 */
namespace DraviLix
{
	public enum AITreeNodeType
	{
		Selector = 0,
		Sequence,
		Parallel,
	}
}
