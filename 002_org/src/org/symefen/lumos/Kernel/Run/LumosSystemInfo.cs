using System;
using System.Text;

namespace org.symefen.lumos.Kernel.Run
{
	/// <summary>
	/// Immutable snapshot of a running system, serializable so it can be passed between processes;
	/// only BuildDate stays writable after construction.
	/// </summary>
	[Serializable]
	public struct LumosSystemInfo
	{
		/// <summary>
		///     Name of the running process <see cref="LumosProgrammName" /> .
		/// </summary>
		public readonly LumosProgrammName Name;

		/// <summary>
		///     Hostname <see cref="LumosRuntimeInfo.Host" /> .
		/// </summary>
		public readonly string HostName;

		/// <summary>
		///     <see cref="LumosVersion" /> .
		/// </summary>
		public readonly LumosVersion Version;

		/// <summary>
		///     Local Ip-Addresses on process start (<see cref="LumosRuntimeInfo.LocalIPAdresses" />)
		/// </summary>
		public readonly string[] IPAddresses;

		/// <summary>
		///     Name of the loaded project
		/// </summary>
		public readonly string ProjectName;

		/// <summary>
		///     Number of users connected to the process
		/// </summary>
		public readonly int Users;

		/// <summary>
		///     <see cref="ESystemType" />
		/// </summary>
		public readonly ESystemType Type;

		/// <summary>
		///     The <code>UTC</code> Build date of Lumos assembly
		/// </summary>
		public DateTime? BuildDate;

		public LumosSystemInfo(LumosProgrammName name, string host, LumosVersion version, string[] ipAdresses,
			string projectName, int users, ESystemType type)
		{
			Name = name;
			HostName = host;
			Version = version;
			IPAddresses = ipAdresses;
			ProjectName = projectName;
			Users = users;
			Type = type;
			// BuildDate is not a constructor argument; it starts null and is set afterwards, and
			// ToString omits it while null.
			BuildDate = null;
		}

		/// <summary>
		/// Only name, version and build date are printed; host, addresses, project, users and type
		/// are left out.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder(256);
			builder.Append("Name: ").Append(Name).AppendLine();
			builder.Append("Version: ").Append(Version).AppendLine();
			if (BuildDate != null)
				builder.Append("BuildDate UTC: ").Append(BuildDate).AppendLine();
			return builder.ToString();
		}
	}
}
