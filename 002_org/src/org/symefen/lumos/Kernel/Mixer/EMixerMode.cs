/*
 * Mix modes for a mixer module, each tagged with a ParameterDescription key and display label; LTP
 * is 0 and so is the enum's default value.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Mixer {
    /// <summary>
    /// sets the Mix-Mode of an AMixerModule
    /// </summary>
    [ParameterDescription("MixerMode", "Mixer Mode")]
    public enum EMixerMode {

        [ParameterDescription("MixerModeLTP", "LTP")]
        LTP = 0,

        [ParameterDescription("MixerModeHTP", "HTP")]
        HTP = 1,

        [ParameterDescription("MixerModeLoTP", "LoTP")]
        LoTP = 2,
    }
}
