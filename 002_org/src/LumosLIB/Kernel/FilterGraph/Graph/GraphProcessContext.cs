/*
 * A processing context that holds no data; EMPTY is one shared instance, created once.
 */
namespace LumosLIB.Kernel.FilterGraph.Graph
{
	/// <summary>
	/// Beschreibt den Prozess-Kontext
	/// </summary>
	public sealed class GraphProcessContext
	{
		public GraphProcessContext() {
			
		}

        public static readonly GraphProcessContext EMPTY = new GraphProcessContext();
	}
}
