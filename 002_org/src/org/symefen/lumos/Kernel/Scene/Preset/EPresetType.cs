namespace org.symefen.lumos.Kernel.Scene.Preset {
    // This is the advanced type for a SceneEntry
    // The specific type is only required for sendor-selected team presets and initializations
    // When this entry is directly predefined with a device or device property, it
    // should be initialized as a property-preset.
    public enum EPresetType {
        /// <summary>
        /// PROPERTY_PRESET is 0, so it is the default as the comment above asks.
        /// </summary>
        PROPERTY_PRESET = 0,
        DEVICE_PRESET = 1,
        REFERENCE_PRESET = 2,
    }
}
