/*
 * Declares the track parameter type with the names used for track settings; labels go through T._,
 * and keys are fixed strings. The shorter constructors chain to the five-argument one, filling in
 * null enumValues and EGenericParameterOptions.DEFAULT.
 */
#region using statements

using System;
using LumosLIB.Kernel;
using T = LumosLIB.Tools.I18n.DummyT;

#endregion

namespace org.symefen.lumos.Kernel.Timecode.Tracks
{
    [Serializable]
    public class TrackParameter : GenericParameter
    {
        public static readonly String NAME = T._("Track Name");
        public const String _NAME = "Name";

        public static readonly String TRACK_TYPE = T._("Track Type");
        public const String _TRACK_TYPE = "TrackType";
        /// <summary>
        /// Values the track-type setting takes.
        /// </summary>
        public const String TRACK_TYPE_EXECUTOR = "Executor";

        public const String TRACK_TYPE_CUE_STACK = "CueStack";

        public const String TRACK_TYPE_AUDIO = "Submaster";

        public const String OPTIONS = "Options";
        /// <summary>
        /// Each option key is the OPTIONS group name, then '#', then the option's own name.
        /// </summary>
        public const String OPTIONS_RELEASE_AT_ZERO = "Options#ReleaseAtZero";
        public const String OPTIONS_TOGGLE_FLASH = "Options#ToggleFlash";
        public const String OPTIONS_SHOW_PROGRAMMER_FILTER = "Options#ShowProgrammerFilter";

        public static readonly String TRACK_NUMBER = T._("Track Number");
        public const String _TRACK_NUMBER = "TrackNumber";

        public TrackParameter(String name, String displayName, Type paraType) : this(name, displayName, paraType, null) { }
        public TrackParameter(String name, String displayName, Type paraType, object[] enumValues) : this(name, displayName, paraType, EGenericParameterOptions.DEFAULT, enumValues) { }
        public TrackParameter(String name, String displayName, Type paraType, EGenericParameterOptions options) : this(name, displayName, paraType, options, null) { }
        public TrackParameter(String name, String displayName, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        {
            // Set after the base constructor, which receives only the key name.
            DisplayName = displayName;
        }
    }
}
