using System.Reflection.Emit;
using log4net;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	/// <summary>
	/// Determines the type of node I/O
	/// </summary>
	public enum EGraphIOType
	{
		/// <summary>
		/// Ports are typed so connections can be checked. RAW carries any object.
		/// </summary>
		UNKNOWN = 0,
		
		/// <summary>
		/// Provides a string
		/// </summary>
		STRING = 1,

		/// <summary>
		/// Provides double[]
		/// </summary>
		DOUBLE_ARRAY = 2,

		/// <summary>
		/// Provides a raw object
		/// </summary>
		RAW = 3,
	}
}
