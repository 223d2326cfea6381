/*
 * Fader modes for an executor. The first three members carry ParameterDescription keys and labels
 * for display.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Executor {

    [ParameterDescription("FaderMode", "Fader Mode")]
	public enum EExecutorFaderMode {
        [ParameterDescription("Intensity", "Intensity")]
		IntensityFader,
        [ParameterDescription("Timing", "Timing")]
		TimingFader,
        [ParameterDescription("EffectSpeed", "Effect Speed")]
		EffectSpeedFader,
        /// <summary>
        /// ProportionalFader and CrossFader have no ParameterDescription, unlike the members above
        /// them.
        /// </summary>
        ProportionalFader,
        CrossFader
	}
}
