using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LumosLIB.Attributes;

namespace LumosLIB.Tools
{
    /// <summary>
    /// Reads attributes of enum types and enum values.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The attribute on the enum type itself, or null.
        /// </summary>
        public static TAttr GetAttributeFromEnumType<TAttr, TEnum>() where TAttr : Attribute where TEnum : struct
        {
            return typeof(TEnum).GetCustomAttributes(typeof(TAttr), false).OfType<TAttr>().FirstOrDefault();
        }

        /// <summary>
        /// The attribute on the field of the enum value, or null (also for a value that has no
        /// field of its own, like a combination of flags).
        /// </summary>
        public static TAttr GetAttributeFromEnumValue<TAttr>(Enum value) where TAttr : Attribute
        {
            if (value == null) return null;
            string name = Enum.GetName(value.GetType(), value);
            if (name == null) return null;
            FieldInfo field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : field.GetCustomAttributes(typeof(TAttr), false).OfType<TAttr>().FirstOrDefault();
        }

        /// <summary>
        /// Every value of the enum that carries the attribute, in declaration order; Left is the
        /// value, Right the attribute.
        /// </summary>
        public static IEnumerable<Pair<TEnum, TAttr>> GetEnumValuesWithAttribute<TAttr, TEnum>() where TAttr : Attribute where TEnum : struct
        {
            return typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => Pair.Create((TEnum)f.GetValue(null), f.GetCustomAttributes(typeof(TAttr), false).OfType<TAttr>().FirstOrDefault()))
                .Where(p => p.Right != null)
                .ToList();
        }

        /// <summary>
        /// The enum value whose ParameterDescriptionAttribute has the given Name; throws an
        /// ArgumentException when no value has it.
        /// </summary>
        public static TEnum GetEnumValueByParameterDescriptionAttribute<TEnum>(string name) where TEnum : struct
        {
            foreach (var p in GetEnumValuesWithAttribute<ParameterDescriptionAttribute, TEnum>())
            {
                if (p.Right.Name == name) return p.Left;
            }
            throw new ArgumentException(string.Format("No value of {0} has the parameter name {1}", typeof(TEnum).Name, name), nameof(name));
        }
    }
}
