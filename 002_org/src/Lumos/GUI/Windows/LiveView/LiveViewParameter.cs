/*
 * Defines a serializable generic parameter for live-view settings. It holds the names of
 * appearance parameters and option keys, and its constructors chain down to one that sets the
 * display name and the category.
 */
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using System;

namespace Lumos.GUI.Windows.LiveView
{
    [Serializable]
    public class LiveViewParameter : GenericParameter
    {
        /// <summary>
        /// The appearance parameter names are wrapped in DummyT._, while the option keys below are
        /// plain string constants.
        /// </summary>
        public static readonly string PARA_BACKGROUND = DummyT._("Background");
        public static readonly string PARA_BACKGROUND_LAYOUT = DummyT._("Background Layout");
        public static readonly string PARA_GRID_SPACE = DummyT._("Grid Space");
        public static readonly string PARA_BEAM_DISPLAY_TYPE = DummyT._("Beam Display Type");
        public static readonly string PARA_FORE_COLOR = DummyT._("Fore Color");
        public static readonly string PARA_FORE_COLOR_SELECTED = DummyT._("Fore Color Selected");
        public static readonly string PARA_BACK_COLOR = DummyT._("Back Color");
        public static readonly string PARA_BACK_COLOR_SELECTED = DummyT._("Back Color Selected");
        public static readonly string PARA_BACK_COLOR_RELATED_SELECTED = DummyT._("Back Color Related Selected");
        public const string OPTIONS = "Options";
        /// <summary>
        /// Each option key is the OPTIONS string followed by '#' and the option name, so all keys
        /// share the "Options#" prefix.
        /// </summary>
        public const string OPTIONS_SHOW_ICON_NAMES = "Options#ShowIconNames";
        public const string OPTIONS_SHOW_ICON_NUMBERS = "Options#ShowIconNumbers";
        public const string OPTIONS_LOCK_ICON_POSITION = "Options#LockIconPosition";
        public const string OPTIONS_SHOW_ICON_SELECTION_NUMBERS = "Options#ShowIconSelectionNumbers";
        public const string OPTIONS_SHOW_ICON_INTENSITY = "Options#ShowIconIntensity";
        public const string OPTIONS_SHOW_GRID = "Options#ShowGrid";
        public const string OPTIONS_SHOW_MENU_STRIP = "Options#ShowMenuStrip";

        /// <summary>
        /// Uses the name as its own display name, with DEFAULT options and no category or enum
        /// values.
        /// </summary>
        public LiveViewParameter(string name, Type paraType) : this(name, name, paraType, EGenericParameterOptions.DEFAULT)
        {
        }

        public LiveViewParameter(string name, string displayName, Type paraType, EGenericParameterOptions options) : this(name, displayName, paraType, null, options, null)
        {
        }

        /// <summary>
        /// Only name, type, options and enum values go to the base constructor. The display name
        /// and category are assigned afterwards, and the category is null when the shorter
        /// constructors are used.
        /// </summary>
        public LiveViewParameter(string name, string displayName, Type paraType, ParameterCategory category, EGenericParameterOptions options, object[] enumValues) : base(name, paraType, options, enumValues)
        {

            DisplayName = displayName;

            Category = category;
        }

    }
}
