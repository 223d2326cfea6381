using System;

namespace org.symefen.lumos.Kernel.Scene.Trigger
{
	/// <summary>
	/// Metadata for a scene-trigger including combination value, style and number
	/// </summary>
	[Serializable]
	public struct TriggerMetadata
	{
		public readonly TriggerValue Value;

		public readonly ETriggerStyle Style;

		public readonly long? ValueNumeric;

		public TriggerMetadata(TriggerValue value, ETriggerStyle style, long? vn)
		{
			Value = value;
			Style = style;
			ValueNumeric = vn;
		}

		/// <summary>
		/// Shared empty value: no trigger value, manual style and no numeric value.
		/// </summary>
		public static readonly TriggerMetadata EMPTY = new TriggerMetadata(TriggerValue.EMPTY, ETriggerStyle.MANUAL, null);
	}
}
