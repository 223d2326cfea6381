/*
 * Enumerates every property type a beam can expose. Many members carry a UiValueType tag that
 * gives their UI value kind, such as intensity, speed, time, degree or color component. The
 * members fall into an implicitly numbered block and a second block pinned to start at 100.
 */
using Lumos.GUI.UICustomization;

namespace org.symefen.lumos.Kernel.DeviceProperties {
    /// <summary>
    ///     This class holds all possible property types an beam can use in the system
    /// </summary>
    public enum EPropertyType {
        /// <summary>
        /// Dimmer is 0 and each following member counts up by one. Members with no UiValueType tag,
        /// such as Shutter, StrobeType and Switch, carry no UI value kind.
        /// </summary>
        [UiValueType(EUiValueType.Intensity)] Dimmer,
        Shutter,
        [UiValueType(EUiValueType.Speed)] Strobe,
        StrobeType,
        [UiValueType(EUiValueType.Time)] StrobeDuration,
        Switch,
        [UiValueType(EUiValueType.Degree)] Position,
        [UiValueType(EUiValueType.Degree)] Pan,
        [UiValueType(EUiValueType.Degree)] Tilt,
        [UiValueType(EUiValueType.Intensity)] PTSpeed,
        /// <summary>
        /// Color through OtherColorComponent, values 10 to 27, form one contiguous block, and every
        /// member in it is tagged ColorComponent. Hue, Value and Saturation, 28 to 30, carry no
        /// tag.
        /// </summary>
        [UiValueType(EUiValueType.ColorComponent)] Color,
        [UiValueType(EUiValueType.ColorComponent)] White,
        [UiValueType(EUiValueType.ColorComponent)] NaturalWhite,
        [UiValueType(EUiValueType.ColorComponent)] WarmWhite,
        [UiValueType(EUiValueType.ColorComponent)] ColdWhite,
        [UiValueType(EUiValueType.ColorComponent)] Amber,
        [UiValueType(EUiValueType.ColorComponent)] UV,
        [UiValueType(EUiValueType.ColorComponent)] Lime,
        [UiValueType(EUiValueType.ColorComponent)] Indigo,
        [UiValueType(EUiValueType.ColorComponent)] Mint,
        [UiValueType(EUiValueType.ColorComponent)] RedOrange,
        [UiValueType(EUiValueType.ColorComponent)] Cyan,
        [UiValueType(EUiValueType.ColorComponent)] Magenta,
        [UiValueType(EUiValueType.ColorComponent)] Red,
        [UiValueType(EUiValueType.ColorComponent)] Green,
        [UiValueType(EUiValueType.ColorComponent)] Blue,
        [UiValueType(EUiValueType.ColorComponent)] Yellow,
        [UiValueType(EUiValueType.ColorComponent)] OtherColorComponent,
        Hue,
        Value,
        Saturation,
        Gobo,
        [UiValueType(EUiValueType.Degree)] Goboindex,
        [UiValueType(EUiValueType.Speed)] Goborotation,
        [UiValueType(EUiValueType.Speed)] Goboshake,
        [UiValueType(EUiValueType.Intensity)] Iris,
        Iristype,
        [UiValueType(EUiValueType.Intensity)] Focus,
        [UiValueType(EUiValueType.Speed)] Rotation,
        RotationType,
        [UiValueType(EUiValueType.Speed)] Wheelrotation,
        [UiValueType(EUiValueType.Speed)] Itemrotation,
        [UiValueType(EUiValueType.Degree)] Index,
        [UiValueType(EUiValueType.Degree)] Itemindex,
        [UiValueType(EUiValueType.Degree)] Zoom,
        Filter,
        [UiValueType(EUiValueType.Intensity)] Frost,
        [UiValueType(EUiValueType.Speed)] Frostrotation,
        Frosttype,
        Prism,
        [UiValueType(EUiValueType.Speed)] Prismrotation,
        [UiValueType(EUiValueType.Degree)] Prismindex,
        Fog,
        [UiValueType(EUiValueType.Time)] FogTime,
        Matrix,
        Skale,
        SkaleX,
        SkaleY,
        Blades,
        BladeA,
        BladeB,
        BladeC,
        BladeD,
        [UiValueType(EUiValueType.Degree)] Bladesindex,
        [UiValueType(EUiValueType.Intensity)] Trust,
        [UiValueType(EUiValueType.Degree)] Angle,
        Colortemp,
        [UiValueType(EUiValueType.Intensity)] Fan,
        Heat,
        Cool,
        /// <summary>
        /// Radix is the last implicitly numbered member, at 70, so values 71 to 99 belong to no
        /// member.
        /// </summary>
        Radix,
        /// <summary>
        /// Other is pinned at 100, so BeamerTool_ItemName through BeamerTool_PlayControl take 101
        /// to 107 and Unknown takes 108. Adding a member above Radix shifts only the lower block.
        /// </summary>
        Other = 100,
        BeamerTool_ItemName,
        BeamerTool_EffektName,
        BeamerTool_EffektValue,
        BeamerTool_MaskName,
        BeamerTool_Flip,
        BeamerTool_Volume,
        BeamerTool_PlayControl,
        Unknown,
    }
}
