/*
 * Beat trigger styles for effects, None, Skip or Fade, each carrying a ParameterDescription key
 * and label; NONE is the default value.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Scene {
    [ParameterDescription("TriggerStyle", "Effect Beat Trigger Style")]
    public enum EBeatTriggerStyle {
        [ParameterDescription("TriggerStyle#None", "None")]
        NONE,
        [ParameterDescription("TriggerStyle#Skip", "Skip")]
        SKIP,
        [ParameterDescription("TriggerStyle#Fade", "Fade")]
        FADE
    }
}
