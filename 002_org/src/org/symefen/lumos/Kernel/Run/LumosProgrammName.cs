using System;

namespace org.symefen.lumos.Kernel.Run
{
	/// <summary>
	/// Serializable pair of program name and vendor, kept immutable by readonly fields.
	/// </summary>
	[Serializable]
	public struct LumosProgrammName
	{
		/// <summary>
		///     Lang-Project name
		/// </summary>
		public readonly string ProgrammName;

		/// <summary>
		///     The copyright owner
		/// </summary>
		public readonly string Vendor;

		public LumosProgrammName(string name, string vendor)
		{
			ProgrammName = name;
			Vendor = vendor;
		}

		/// <summary>
		/// Returns only the program name, so LumosSystemInfo.ToString shows it without the vendor.
		/// </summary>
		public override string ToString()
		{
			return ProgrammName;
		}
	}
}
