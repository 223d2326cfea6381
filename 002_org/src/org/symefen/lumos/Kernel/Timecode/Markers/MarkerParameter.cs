/*
 * Declares the marker parameter type with the names used for marker settings, and MarkerConfig, an
 * immutable name/value pair. Most names come in pairs: a label passed through T._ and an
 * underscore-prefixed fixed key.
 */
#region using statements

using System;
using LumosLIB.Kernel;
using T = LumosLIB.Tools.I18n.DummyT;

#endregion


namespace org.symefen.lumos.Kernel.Timecode.Markers
{
    [Serializable]
    public class MarkerParameter : GenericParameter
    {
        public static readonly String NAME = T._("Marker Name");
        public const String _NAME = "Name";

        public static readonly String MARKER_TYPE = T._("Marker Type");
        public const String _MARKER_TYPE = "MarkerType";
        /// <summary>
        /// The two values the marker-type setting takes.
        /// </summary>
        public const String MARKER_TYPE_SIMPLE = "Simple";
        public const String MARKER_TYPE_SPAN = "Span";

        public const String OPTIONS = "Options";

        public static readonly String MARKER_NUMBER = T._("Marker Number");
        public const String _MARKER_NUMBER = "MarkerNumber";

        /// <summary>
        /// The shorter constructors fill in null enumValues and EGenericParameterOptions.DEFAULT
        /// and end in the five-argument one.
        /// </summary>
        public MarkerParameter(String name, String displayName, Type paraType) : this(name, displayName, paraType, null) { }
        public MarkerParameter(String name, String displayName, Type paraType, object[] enumValues) : this(name, displayName, paraType, EGenericParameterOptions.DEFAULT, enumValues) { }
        public MarkerParameter(String name, String displayName, Type paraType, EGenericParameterOptions options) : this(name, displayName, paraType, options, null) { }
        public MarkerParameter(String name, String displayName, Type paraType, EGenericParameterOptions options, object[] enumValues)
            : base(name, paraType, options, enumValues)
        {
            // Set after the base constructor, which receives only the key name and not the label.
            DisplayName = displayName;
        }
    }

    [Serializable]
    public struct MarkerConfig
    {
        public readonly String Name;
        public readonly String Value;

        public MarkerConfig(String name, String value)
        {
            Name = name;
            Value = value;
        }
    }
}
