/*
 * Fader types for an executor, and only LINEAR carries a ParameterDescription.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {

    [ParameterDescription("FaderType", "Fader Type")]
	public enum EExecutorFaderType {
        [ParameterDescription("Linear", "Linear")]
		LINEAR,
		LOGARITHMIC
	}
}
