namespace Lumos.GUI.UICustomization {
    /// <summary>
    /// The kind of value a field holds, for the GUI to pick an editor.
    /// </summary>
    public enum EUiValueType {
        Unknown,
        Intensity,
        ColorComponent,
        Degree,
        Speed,
        Time,
        FadeTime
    }
}
