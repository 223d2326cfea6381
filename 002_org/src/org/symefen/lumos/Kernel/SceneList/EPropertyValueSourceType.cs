/*
 * Kinds of source a property value can come from, each with a display label, e.g. SCENE shown as
 * Cue and PROPERTY_DEVICE_PRESET as Linked Preset.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.SceneList {
    public enum EPropertyValueSourceType {
        [ParameterDescription("SCENE", "Cue")]
        SCENE,

        [ParameterDescription("REFERENCE_PRESET", "Preset")]
        REFERENCE_PRESET,

        [ParameterDescription("PROPERTY_DEVICE_PRESET", "Linked Preset")]
        PROPERTY_DEVICE_PRESET,

        [ParameterDescription("PALETTE", "Palette")]
        PALETTE
    }
}
