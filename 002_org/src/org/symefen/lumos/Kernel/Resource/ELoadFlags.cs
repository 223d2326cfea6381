using System;

namespace org.symefen.lumos.Kernel.Resource {
	/// <summary>
	/// This is a bit flag type, so test for SILENT with HasFlag or a bitwise AND and not with
	/// equality.
	/// </summary>
	[Flags]
	public enum ELoadFlags {
		/// <summary>
		/// standarf flag - per default
		/// </summary>
		NONE = 0,

		/// <summary>
		/// sets no exception on error condition,
		/// if applicable
		/// </summary>
		SILENT = 1
	}
}
