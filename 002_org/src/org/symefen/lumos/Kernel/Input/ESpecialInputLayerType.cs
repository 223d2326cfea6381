/*
 * Lists the kinds of special input layer: DMX input, MIDI and OSC.
 */
namespace org.symefen.lumos.Kernel.Input
{
	public enum ESpecialInputLayerType
	{
		DMX_IN,
		MIDI,
		OSC
	}
}
