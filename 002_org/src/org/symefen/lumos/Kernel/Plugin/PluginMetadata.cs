/*
 * Identifies a plugin by ID, display name and plugin type.
 */
using System;

namespace org.symefen.lumos.Kernel.Plugin
{
	[Serializable]
	public class PluginMetadata
	{
		public readonly string ID;
		public readonly string Name;
		public readonly EPluginType Type;

		public PluginMetadata(string id, string name, EPluginType type)
		{
			Name = name;
			ID = id;
			Type = type;
		}
	}
}
