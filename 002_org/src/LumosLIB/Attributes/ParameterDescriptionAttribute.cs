using System;

namespace LumosLIB.Attributes
{
    /// <summary>
    /// Names an enum or an enum value as a parameter: its Name, the text shown for it and an
    /// optional description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Property)]
    public class ParameterDescriptionAttribute : Attribute
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; set; }

        public ParameterDescriptionAttribute(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public ParameterDescriptionAttribute(string name, string displayName, string description) : this(name, displayName)
        {
            Description = description;
        }
    }
}
