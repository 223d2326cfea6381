/*
 * Declares the keys, display names and option values used by scene list parameters, plus
 * constructor overloads that fill in defaults. All the overloads end in one constructor that calls
 * the GenericParameter base. Many settings come as a pair: an underscore-prefixed constant holding
 * the key string, and a static readonly field holding the display text.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.SceneList
{
	[Serializable]
	public class SceneListParameter : GenericParameter
	{
		/// <summary>
		/// This one has only a display text and no underscore key, unlike the pairs that follow.
		/// </summary>
		public static readonly String PARA_SCENELIST_NUMBER = DummyT._("Cuelist Number");
		public const String _GOBACK_TIME = "GoBackTime";
		public static readonly String GOBACK_TIME = DummyT._("Go Back Time");
		public const String _GOTO_TIME = "GoToTime";
		public static readonly String GOTO_TIME = DummyT._("GoTo Time");
		public const String _RELEASE_TIME = "ReleaseTime";
		public static readonly String RELEASE_TIME = DummyT._("Release Time");
		public const String _BEAT_SOURCE = "BeatSource";
		public static readonly String BEAT_SOURCE = DummyT._("Beat Source");
		public const String BEAT_TRIGGER_STYLE = "TriggerStyle";
		/// <summary>
		/// Option values append "#" and the option name to the parameter key, for example
		/// "TriggerStyle#Skip". The release mode and play mode values below are bare names without
		/// such a prefix.
		/// </summary>
		public const String BEAT_TRIGGER_STYLE_NONE = BEAT_TRIGGER_STYLE + "#None";
		public const String BEAT_TRIGGER_STYLE_SKIP = BEAT_TRIGGER_STYLE + "#Skip";
		public const String BEAT_TRIGGER_STYLE_FADE = BEAT_TRIGGER_STYLE + "#Fade";
		public const String RELEASE_MODE = "ReleaseMode";
		public const String RELEASE_MODE_MANUAL_ONLY = "ManualOnly";
		public const String RELEASE_MODE_WITH_GO = "WithGo";
		public const String RELEASE_MODE_WHEN_LAST_ENDS = "WhenLastCueEnds";
		public const String PRIORITY = "Priority";
		public const String PLAY_MODE = "PlayMode";
		public const String PLAY_MODE_ONCE = "Once";
		public const String PLAY_MODE_LOOP = "Loop";
		public const String PLAY_MODE_BOUNCE = "Bounce";
		public const String PLAY_MODE_RANDOM = "Random";
		public const String _MIXER_MODE = "MixerMode";
		public static readonly String MIXER_MODE = DummyT._("Mixer Mode");
		public const String OPTIONS = "Options";
		public const String OPTIONS_RESET_WHEN_RELEASD = OPTIONS + "#ResetWhenReleased";
		public const String OPTIONS_TRACKING = OPTIONS + "#Tracking";
		public const String OPTIONS_SHOW_PROGRAMMER_FILTER = OPTIONS + "#ShowProgrammerFilter";
		public const String OPTIONS_USE_CUE_TIME_AS_BACK_TIME = OPTIONS + "#UseCueTimeAsBackTime";
		public const String OPTIONS_USE_CUE_TIME_AS_GOTO_TIME = OPTIONS + "#UseCueTimeAsGoToTime";
		public const String OPTIONS_AUTOPREPARE = OPTIONS + "#Autoprepare";
		public const String OPTIONS_SKIP_1ST_TRIGGER_ON_PLAY = OPTIONS + "#Skip1StTriggerOnPlay";
		public const String COLUMNS_VISIBLE = "ColumnsVisible";
		public const String COLUMNS_VISIBLE_PROGRESS = COLUMNS_VISIBLE + "#Progress";
		public const String COLUMNS_VISIBLE_NUMBER = COLUMNS_VISIBLE + "#Number";
		public const String COLUMNS_VISIBLE_TRIGGER = COLUMNS_VISIBLE + "#Trigger";
		public const String COLUMNS_VISIBLE_TRIGGER_VALUE = COLUMNS_VISIBLE + "#TriggerValue";
		public const String COLUMNS_VISIBLE_NAME = COLUMNS_VISIBLE + "#Name";
		public const String COLUMNS_VISIBLE_FADE = COLUMNS_VISIBLE + "#Fade";
		public const String COLUMNS_VISIBLE_DELAY = COLUMNS_VISIBLE + "#Delay";
		public const String COLUMNS_VISIBLE_FADE_DOWN = COLUMNS_VISIBLE + "#FadeDown";
		public const String COLUMNS_VISIBLE_DELAY_DOWN = COLUMNS_VISIBLE + "#DelayDown";
		public const String COLUMNS_VISIBLE_ACTIVE = COLUMNS_VISIBLE + "#Active";
		public const String COLUMNS_VISIBLE_AUTOPREPARE = COLUMNS_VISIBLE + "#Autoprepare";
		public const String COLUMNS_VISIBLE_TAKE_FADE = COLUMNS_VISIBLE + "#TakeFades";
		public const String COLUMNS_VISIBLE_COMMENT = COLUMNS_VISIBLE + "#Comment";


		/// <summary>
		/// In this block each default has two constants: the underscore key, such as
		/// "DefaultFadeTime", which carries an attribute whose text ends in "Source", and a display
		/// text such as "Fade Time".
		/// </summary>
		public const String SCENE = "Cue Defaults";
		public const String SOURCE = "Source";
		public const String SOURCE_DEFAULT = "SetInDefaults";
		public const String SOURCE_LAST_SET = "LastSet";

		[T("Trigger Source")]
		public const String _SCENE_TRIGGER = "DefaultTrigger";

		public static readonly String SCENE_TRIGGER = DummyT._("Trigger");

		[T("Trigger Value Source")]
		public const String _SCENE_TRIGGER_VALUE = "DefaultTriggerValue";

		public static readonly String SCENE_TRIGGER_VALUE = DummyT._("Trigger Value");

		[T("Name Source")]
		public const String _SCENE_NAME = "DefaultName";

		public static readonly String SCENE_NAME = DummyT._("Name");

		[T("Fade Time Source")]
		public const String _SCENE_FADE_TIME = "DefaultFadeTime";

		public static readonly String SCENE_FADE_TIME = DummyT._("Fade Time");

		[T("Fade Down Time Source")]
		public const String _SCENE_FADE_DOWN_TIME = "DefaultFadeDownTime";

		public static readonly String SCENE_FADE_DOWN_TIME = DummyT._("Fade Down Time");

		[T("Delay Time Source")]
		public const String _SCENE_DELAY_TIME = "DefaultDelayTime";

		public static readonly String SCENE_DELAY_TIME = DummyT._("Delay Time");

		[T("Delay Down Time Source")]
		public const String _SCENE_DELAY_DOWN_TIME = "DefaultDelayDownTime";

		public static readonly String SCENE_DELAY_DOWN_TIME = DummyT._("Delay Down Time");

		[T("Active Source")]
		public const String _SCENE_ACTIVE = "DefaultActive";

		public static readonly String SCENE_ACTIVE = DummyT._("Active");

		[T("Auto Prepare Source")]
		public const String _SCENE_AUTO_PREPARE = "DefaultAutoPrepare";

		public static readonly String SCENE_AUTO_PREPARE = DummyT._("Auto Prepare");

		[T("Take Fades Source")]
		public const String _SCENE_TAKE_FADES = "DefaultTakeFades";

		public static readonly String SCENE_TAKE_FADES = DummyT._("Take Fades");

		[T("Comment Source")]
		public const String _SCENE_COMMENT = "DefaultComment";

		public static readonly String SCENE_COMMENT = DummyT._("Comment");
		
		public const String GONEXT_BEHAVIOUR = "GoNextBehavior";
		public const String GONEXT_BEHAVIOUR_START_LIST = GONEXT_BEHAVIOUR + "#StartList";
		public const String GONEXT_BEHAVIOUR_ALWAYS_NEXT_INDEX = GONEXT_BEHAVIOUR + "#AlwaysNextIndex";

		/// <summary>
		/// The key string is "SourceForLTPPriority" even though the fields are named
		/// LAST_USED_UPDATE. The option values derive from it, for example
		/// "SourceForLTPPriority#ListStart".
		/// </summary>
		public const String _LAST_USED_UPDATE = "SourceForLTPPriority";
		public const String LAST_USED_UPDATE_LIST_START = _LAST_USED_UPDATE + "#ListStart";
		public const String LAST_USED_UPDATE_SCENE_START = _LAST_USED_UPDATE + "#SceneStart";

		/// <summary>
		/// The cast picks the object[] overload, since a bare null would also fit the
		/// ParameterCategory overload. Missing values become null for category and enumValues and
		/// DEFAULT for options.
		/// </summary>
		public SceneListParameter(string name, string displayName, Type paraType)
			: this(name, displayName, paraType, (object[])null)
		{
		}

		public SceneListParameter(string name, string displayName, Type paraType, object[] enumValues)
            : this(name, displayName, paraType, EGenericParameterOptions.DEFAULT, enumValues)
		{
		}

		public SceneListParameter(string name, string displayName, Type paraType, ParameterCategory category)
            : this(name, displayName, paraType, category, null)
		{
		}

		/// <summary>
		/// For example, (name, text, type, category) arrives here with enumValues null and
		/// continues to the last constructor with options DEFAULT.
		/// </summary>
		public SceneListParameter(string name, string displayName, Type paraType, ParameterCategory category, object[] enumValues)
            : this(name, displayName, paraType, category, EGenericParameterOptions.DEFAULT, enumValues)
		{
		}

		public SceneListParameter(string name, string displayName, Type paraType, EGenericParameterOptions options)
            : this(name, displayName, paraType, options, null)
		{
		}

		/// <summary>
		/// A null category is passed on here, so overloads without a category leave Category null.
		/// </summary>
		public SceneListParameter(string name, string displayName, Type paraType, EGenericParameterOptions options, object[] enumValues)
			: this(name, displayName, paraType, null, options, enumValues)
		{
		}

		public SceneListParameter(string name, string displayName, Type paraType, ParameterCategory category, EGenericParameterOptions options)
			: this(name, displayName, paraType, category, options, null)
		{
		}

		/// <summary>
		/// Name, type, options and enumValues go to the base; DisplayName and Category are assigned
		/// only after the base constructor returns, so it cannot see them.
		/// </summary>
		public SceneListParameter(string name, string displayName, Type paraType, ParameterCategory category, EGenericParameterOptions options, object[] enumValues)
			: base(name, paraType, options, enumValues)
		{
			DisplayName = displayName;
			Category = category;
		}
	}
}
