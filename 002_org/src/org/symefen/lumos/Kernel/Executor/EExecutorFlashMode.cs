/*
 * Flash modes for an executor. Only Intensity carries a ParameterDescription, and the other three
 * do not.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {

    [ParameterDescription("FlashMode", "Flash Mode")]
	public enum EExecutorFlashMode {

        [ParameterDescription("Intensity", "Intensity")]
		Intensity, 
		Proportional,
		Prepare,
		StartStop
	}
}
