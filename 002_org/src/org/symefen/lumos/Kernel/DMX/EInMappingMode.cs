using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.DMX {

    /// <summary>
    /// This enum describes the ways the incoming dmx channels should prioritize
    /// if this channel is mapped to a DMX Control
    /// </summary>
    [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO", "DMX-In <> DMXControl Priority")]
    public enum EInMappingMode {
        /// <summary>
        /// LTP and HTP are the usual lighting merge rules: latest takes precedence, or highest
        /// takes precedence.
        /// </summary>
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#LTP", "LTP")]
        LTP,
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#HTP", "HTP")]
        HTP,
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#LoTP", "LoTP")]
        LoTP,
        /// <summary>
        /// INPRIO and DMXCPRIO each favour one fixed source: DMX-In or DMXControl.
        /// </summary>
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#INPRIO", "DMX-IN Priority")]
        INPRIO,
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#DMXCPRIO", "DMXControl Priority")]
        DMXCPRIO,
        [ParameterDescription("DMX.DMX_IN_MAPPING_PRIO#AVERAGE", "Average")]
        AVERAGE
    }
}
