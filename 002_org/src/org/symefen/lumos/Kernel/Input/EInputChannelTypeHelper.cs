/*
 * Maps input channel types to and from display names. Parsing ignores case and spaces and throws
 * ArgumentException on unknown text, while enum values not listed here format as an empty string.
 */
using System;

namespace org.symefen.lumos.Kernel.Input {

	[Serializable]
	public static class EInputChannelTypeHelper {

		public static EInputChannelType FromString(string inputChannelType) {
			// Normalising first means "Beat", "BEAT" and "be at" all reach the "beat" case.
			switch (inputChannelType.ToLowerInvariant().Replace(" ", "")) {
				case "beat":
					return EInputChannelType.BEAT;
				case "button":
					return EInputChannelType.BUTTON;
				case "range":
					return EInputChannelType.RANGE;
			}
			throw new System.ArgumentException(string.Format("Value {0} is not a EInputChannelType", inputChannelType));
		}

		public static string ToString(EInputChannelType inputChannelType) {
			switch (inputChannelType) {
				case EInputChannelType.BEAT:
					return "Beat";
				case EInputChannelType.BUTTON:
					return "Button";
				case EInputChannelType.RANGE:
					return "Range";
				default:
					return string.Empty;
			}
		}

	}

}
