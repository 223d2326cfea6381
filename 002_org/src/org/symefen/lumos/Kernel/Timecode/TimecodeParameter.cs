/*
 * Declares the timecode parameter type and the string constants that name timecode settings, each
 * as a prefixed key and a short key. Unlike the marker and track names, none of these pass through
 * a translation call.
 */
using System;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Timecode
{
    [Serializable]
    public class TimecodeParameter : GenericParameter
    {
        public const String _NAME = "TimecodeName";
        public const String NAME = "Name";

        public const String _TIMECODE_NUMBER = "TimecodeNumber";
        public const String TIMECODE_NUMBER = "Number";

        public const String _TIMECODE_DURATION = "TimecodeDuration";
        public const String TIMECODE_DURAION = "Duration";

        public const String _TIMECODE_TIMEELAPSED = "TimecodeTimeElapsed";
        public const String TIMECODE_TIMEELAPSED = "TimeElapsed";

        public const String _TIMECODE_STATE = "TimecodeState";
        public const String TIMECODE_STATE = "State";

        public const String _TIMECODE_TIMER = "TimecodeTimer";
        public const String TIMECODE_TIMER = "Timer";

        /// <summary>
        /// Missing enumValues become null and missing options become
        /// EGenericParameterOptions.DEFAULT, ending in the five-argument constructor.
        /// </summary>
        public TimecodeParameter(String name, String displayName, Type paraType) : this(name, displayName, paraType, null) { }
        public TimecodeParameter(String name, String displayName, Type paraType, object[] enumValues) : this(name, displayName, paraType, EGenericParameterOptions.DEFAULT, enumValues) { }
        public TimecodeParameter(String name, String displayName, Type paraType, EGenericParameterOptions options) : this(name, displayName, paraType, options, null) { }
        public TimecodeParameter(String name, String displayName, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        {
            // The base receives only the name, so the display name is stored separately here.
            this.DisplayName = displayName;
        }
    }
}
