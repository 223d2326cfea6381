/*
 * Input layer tagged with its special kind and an untyped data object.
 */
using System;

namespace org.symefen.lumos.Kernel.Input
{
	public interface ISpecialInputLayer : IInputLayer
	{
		ESpecialInputLayerType Type { get; }

		object Data { get; }
	}
}
