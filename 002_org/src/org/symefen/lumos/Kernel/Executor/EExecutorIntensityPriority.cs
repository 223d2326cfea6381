/*
 * Intensity priority choices HTP and LTP, which are described for display, plus two
 * double-underscore members that have no ParameterDescription.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {

    [ParameterDescription("IntensityPriority", "Intensity Priority")]
	public enum EExecutorIntensityPriority {
        [ParameterDescription("HTP", "HTP")]
		HTP,
        [ParameterDescription("LTP", "LTP")]
		LTP,
		__BYPASS,
		__INHIBIT
	}
}
