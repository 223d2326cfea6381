/*
 * Special input layer that sets a byte value at a DMX universe and offset.
 */
namespace org.symefen.lumos.Kernel.Input
{
	public interface IDMXInputLayer : ISpecialInputLayer
	{
		bool setDMXChannel(int universe, int offset, byte value);
	}
}
