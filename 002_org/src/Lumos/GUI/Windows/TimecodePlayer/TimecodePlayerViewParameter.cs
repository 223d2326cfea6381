/*
 * Describes one serializable parameter of the timecode player view, built on GenericParameter. It
 * adds a display name and a category to what the base class holds. The class also publishes the
 * parameter names used for background, grid and colour settings, and a set of option keys. Its
 * three constructors chain down to the full one, filling in defaults for anything not given.
 */
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using System;

namespace Lumos.GUI.Windows.TimecodePlayer {

    [Serializable]
    public class TimecodePlayerViewParameter : GenericParameter {

        /// <summary>
        /// These names are wrapped in DummyT._, unlike the OPTIONS constants below, which are plain
        /// literals.
        /// </summary>
        public static readonly String PARA_BACKGROUND = DummyT._("Background");
        public static readonly String PARA_BACKGROUND_LAYOUT = DummyT._("Background Layout");
        public static readonly String PARA_GRID_SPACE = DummyT._("Grid Space");
        public static readonly String PARA_FORE_COLOR = DummyT._("Fore Color");
        public static readonly String PARA_FORE_COLOR_SELECTED = DummyT._("Fore Color Selected");
        public static readonly String PARA_BACK_COLOR = DummyT._("Back Color");
        public static readonly String PARA_BACK_COLOR_SELECTED = DummyT._("Back Color Selected");

        public const String OPTIONS = "Options";
        /// <summary>
        /// Every option key is OPTIONS followed by '#' and a suffix, so each key is grouped under
        /// the OPTIONS prefix.
        /// </summary>
        public const String OPTIONS_SHOW_ICON_NAMES = "Options#ShowIconNames";
        public const String OPTIONS_SHOW_ICON_NUMBERS = "Options#ShowIconNumbers";
        public const String OPTIONS_LOCK_ICON_POSITION = "Options#LockIconPosition";
        public const String OPTIONS_SHOW_ICON_SELECTION_NUMBERS = "Options#ShowIconSelectionNumbers";
        public const String OPTIONS_SHOW_ICON_INTENSITY = "Options#ShowIconIntensity";
        public const String OPTIONS_SHOW_GRID = "Options#ShowGrid";
        public const String OPTIONS_SHOW_MENU_STRIP = "Options#ShowMenuStrip";

        /// <summary>
        /// Uses name for both the key and the display name, with EGenericParameterOptions.DEFAULT.
        /// </summary>
        public TimecodePlayerViewParameter(String name, Type paraType) : this(name, name, paraType, EGenericParameterOptions.DEFAULT) { }

        /// <summary>
        /// Passes a null category and null enumValues to the full constructor.
        /// </summary>
        public TimecodePlayerViewParameter(String name, String displayName, Type paraType, EGenericParameterOptions options) : this(name, displayName, paraType, null, options, null) { }

        public TimecodePlayerViewParameter(String name, String displayName, Type paraType, ParameterCategory category, EGenericParameterOptions options, object[] enumValues) : base(name, paraType, options, enumValues) {
            // The base constructor runs first, then DisplayName and Category are set on top of it.
            DisplayName = displayName;
            Category = category;
        }
    }
}
