/*
 * Describes one executor setting as a generic parameter with a display name, and holds the names
 * used for executor settings. Static labels such as NAME are built through DummyT._. The constants
 * are plain literals, and the value constants list the choices a setting can take. The four
 * constructors chain down to the five-argument one, which passes name, type, options and enum
 * values to the base and then assigns DisplayName.
 */
using LumosLIB.Tools.I18n;
namespace org.symefen.lumos.Kernel.Executor
{
    using System;
    using LumosLIB.Tools;

    [Serializable]
    public class ExecutorParameter : LumosLIB.Kernel.GenericParameter
    {
        /// <summary>
        /// Each display label pairs by name with an underscore constant further down that holds the
        /// same meaning as a literal, e.g. SWOP_PROTECT with _SWOP_PROTECT and EXECUTOR_BUTTON_1
        /// with _EXECUTOR_BUTTON_1.
        /// </summary>
        public static readonly String NAME = DummyT._("Executor Name");
        public static readonly String SWOP_PROTECT = DummyT._("Swop Protect");
        public static readonly String FADER_UPPER_BOUND = DummyT._("Fader upper bound");
        public static readonly String FADER_FADE_UP = DummyT._("FadeUp time");
        public static readonly String FADER_FADE_DOWN = DummyT._("FadeDown time");
        public static readonly String FLASH_UPPER_BOUND = DummyT._("Flash Upper Bound");
        public static readonly String FLASH_FADE_UP = DummyT._("Flash fade-up time");
        public static readonly String FLASH_FADE_DOWN = DummyT._("Flash fade-down time");
        public static readonly String EXECUTOR_NUMBER = DummyT._("Executor Number");
        public static readonly String EXECUTOR_BUTTON_1 = DummyT._("Button 1");
        public static readonly String EXECUTOR_BUTTON_2 = DummyT._("Button 2");
        public static readonly String EXECUTOR_BUTTON_3 = DummyT._("Button 3");
        public static readonly String EXECUTOR_BUTTON_4 = DummyT._("Button 4");


        /// <summary>
        /// The new modifier hides an inherited _NAME member, so code typed against this class gets
        /// this literal.
        /// </summary>
        public new const String _NAME = "Name";
        /// <summary>
        /// EXECUTOR_TYPE names the setting and the three constants after it are its values.
        /// FADER_MODE, FADER_TYPE, FLASH_MODE and INTENSITY_PRIORITY below use the same layout: the
        /// name first, then its values.
        /// </summary>
        public const String EXECUTOR_TYPE = "ExecutorType";
        public const String EXECUTOR_TYPE_EXECUTOR = "Executor";
        public const String EXECUTOR_TYPE_CUE_STACK = "CueStack";
        public const String EXECUTOR_TYPE_SUBMASTER = "Submaster";
        public const String FADER_MODE = "FaderMode";
        public const String FADER_MODE_INTENSITY = "Intensity";
        public const String FADER_MODE_TIMING = "Timing";
        public const String FADER_MODE_EFFECT_SPEED = "EffectSpeed";
        public const String FADER_MODE_PROPORTIONAL_SPEED = "ProportionalSpeed";
        public const String FADER_MODE_CROSSFADER = "Crossfader";
        public const String FADER_TYPE = "FaderType";
        public const String FADER_TYPE_LINEAR = "Linear";
        public const String FADER_TYPE_LOGARITHMIC = "Logarithmic";
        public const String _SWOP_PROTECT = "SwopProtect";
        public const String _FADER_UPPER_BOUND = "FaderUpperBound";
        public const String _FADER_FADE_UP = "FaderFadeUp";
        public const String _FADER_FADE_DOWN = "FaderFadeDown";
        public const String FLASH_MODE = "FlashMode";
        /// <summary>
        /// This is the same literal as FADER_MODE_INTENSITY, so the two compare equal as strings.
        /// Only the setting they belong to tells them apart.
        /// </summary>
        public const String FLASH_MODE_INTENSITY = "Intensity";
        public const String _FLASH_UPPER_BOUND = "FlashUpperBound";
        public const String _FLASH_FADE_UP = "FlashFadeUp";
        public const String _FLASH_FADE_DOWN = "FlashFadeDown";
        public const String INTENSITY_PRIORITY = "IntensityPriority";
        public const String INTENSITY_PRIORITY_HTP = "HTP";
        public const String INTENSITY_PRIORITY_LTP = "LTP";
        public const String INTENSITY_PRIORITY_BYPASS = "Bypass";
        public const String INTENSITY_PRIORITY_INHIBIT = "Inhibit";
        /// <summary>
        /// Each option flag is the OPTIONS name, a '#' separator and the flag name, e.g. OPTIONS +
        /// "#ReleaseAtZero" equals OPTIONS_RELEASE_AT_ZERO.
        /// </summary>
        public const String OPTIONS = "Options";
        public const String OPTIONS_RELEASE_AT_ZERO = "Options#ReleaseAtZero";
        public const String OPTIONS_TOGGLE_FLASH = "Options#ToggleFlash";
        public const String OPTIONS_SHOW_PROGRAMMER_FILTER = "Options#ShowProgrammerFilter";
        public const String OPTIONS_AUTO__GO = "Options#AutoGO";
        public const String OPTIONS_AUTO__STOP = "Options#AutoStop";
        public const String _EXECUTOR_NUMBER = "ExecutorNumber";
        public const String _EXECUTOR_BUTTON_1 = "Button1";
        public const String _EXECUTOR_BUTTON_2 = "Button2";
        public const String _EXECUTOR_BUTTON_3 = "Button3";
        public const String _EXECUTOR_BUTTON_4 = "Button4";
        /// <summary>
        /// Each button has an assignment literal and a separate IsToggle literal, so the four
        /// buttons use eight literals in all.
        /// </summary>
        public const String _EXECUTOR_BUTTON_1_TOGGLE = "Button1IsToggle";
        public const String _EXECUTOR_BUTTON_2_TOGGLE = "Button2IsToggle";
        public const String _EXECUTOR_BUTTON_3_TOGGLE = "Button3IsToggle";
        public const String _EXECUTOR_BUTTON_4_TOGGLE = "Button4IsToggle";

        /// <summary>
        /// The shorter overloads default options to EGenericParameterOptions.DEFAULT and enumValues
        /// to null before they reach the full constructor.
        /// </summary>
        public ExecutorParameter(string name, string displayName, Type paraType) : this(name, displayName, paraType, null) { }

        public ExecutorParameter(String name, String displayName, Type paraType, Object[] enumValues) : this(name, displayName, paraType, LumosLIB.Kernel.EGenericParameterOptions.DEFAULT, enumValues) { }

        public ExecutorParameter(String name, String displayName, Type paraType, LumosLIB.Kernel.EGenericParameterOptions options) : this(name, displayName, paraType, options, null) { }

        public ExecutorParameter(String name, String displayName, Type paraType, LumosLIB.Kernel.EGenericParameterOptions options, Object[] enumValues) : base(name, paraType, options, enumValues)
        {
            DisplayName = displayName;
        }
    }
}
