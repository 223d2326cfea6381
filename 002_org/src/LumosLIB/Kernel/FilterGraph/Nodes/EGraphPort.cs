/*
 * Marks whether a port takes input, gives output, or both.
 */
namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	public enum EGraphPort
	{
		UNKNOWN = 0,
		INPUT = 1,
		OUTPUT = 2,
		IO = 3,
	}
}
