/*
 * Marks a DMX interface as passive or not.
 */
using System;

namespace org.symefen.lumos.Kernel.Plugin
{
	[Serializable]
	public class DMXInterfaceSpecialData
	{
		public readonly bool IsPassive;
		public DMXInterfaceSpecialData(bool passive)
		{
			IsPassive = passive;
		}
	}
}
