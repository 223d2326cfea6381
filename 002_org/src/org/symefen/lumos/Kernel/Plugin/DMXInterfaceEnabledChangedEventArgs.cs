/*
 * Describes a DMX interface, or one of its input or output ports, being enabled or disabled.
 */
using System;
using DMXLIB;

namespace org.symefen.lumos.Kernel.Plugin
{
	public class DMXInterfaceEnabledChangedEventArgs : EventArgs
	{
		public enum EType
		{
			Interface,
			Input,
			Output
		}
		public readonly bool Enabled;
		public readonly int Port;
		public readonly DMXInterfaceMetadata Interface;
		public readonly EType Type;

		/// <summary>
		/// Port defaults to -1 when the change concerns no single port.
		/// </summary>
		public DMXInterfaceEnabledChangedEventArgs(DMXInterfaceMetadata meta, bool enabled, EType type, int port = -1)
		{
			Interface = meta;
			Enabled = enabled;
			Port = port;
			Type = type;
		}
	}
}
