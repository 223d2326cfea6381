using System;

namespace LumosLIB.Tools
{
    [Serializable]
    public class ParameterValueContainer
    {
        public readonly String ID;
        public readonly Object Value;
        public readonly String ValueText;
        public readonly String Description;

        public ParameterValueContainer(String id, Object value) : this(id, value, null, String.Empty)
        {}

        /// <summary>
        /// ID must be non-empty and Value non-null; Equals, GetHashCode and ToString rely on both
        /// being set.
        /// </summary>
        public ParameterValueContainer(String id, Object value, String valueText, String description)
        {
            if (String.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            if (value == null)
                throw new ArgumentNullException("value");
            // Description is normalized to empty so Equals can call Description.Equals without a
            // null check.
            if (description == null)
                description = String.Empty;
            this.ID = id;
            this.Value = value;
            this.ValueText = valueText;
            this.Description = description;
        }

        /// <summary>
        /// ValueText may be null, in which case the wrapped value's own text is shown.
        /// </summary>
        public override string ToString() { return ValueText ?? Value.ToString(); }

        /// <summary>
        /// Hash uses only ID and Value, which Equals also compares, so equal containers hash alike.
        /// </summary>
        public override int GetHashCode() { return ID.GetHashCode() ^ Value.GetHashCode(); }

        public override bool Equals(object obj)
        {
            ParameterValueContainer param;
            if ((param = obj as ParameterValueContainer) == null) return false;
            return param.ID.Equals(ID) && String.Equals(param.ValueText, ValueText) && param.Value.Equals(Value) && param.Description.Equals(Description);
        }

        /// <returns>True, if the value of this instance equals the option of type T.</returns>
        public Boolean HasValue<T>()
        {
            return HasValue<T>(this);
        }

        /// <returns>True, if the given object equals the option of type T.</returns>
        /// <param name="value">Value.</param>
        public static Boolean HasValue<T>(object value)
        {
            // For a container itself with T being ParameterValueContainer this is true
            // immediately, before the wrapped value is considered.
            if (value is T) return true;

            // A string counts as matching an enum T when it equals one of its member names,
            // ignoring case.
            if (value is String && typeof(T).IsEnum && Enum.GetNames(typeof(T)).ContainsIgnoreCase((String)value))
                return true;

            ParameterValueContainer container = value as ParameterValueContainer;
            return container != null && container.Value is T;
        }

        /// <returns>The value of this instance as type T, if it is a ParameterValueContainer holding a T. Otherwise the default.</returns>
        public T GetValue<T>()
        {
            return GetValue<T>(this);
        }

        /// <returns>The given object, if it is of type T. A string is parsed for an enum T. If the given object is a ParameterValueContainer holding a T, returns Value as type T. Otherwise the default.</returns>
        /// <param name="value">Value.</param>
        public static T GetValue<T>(object value)
        {
            if (value is T) return (T)value;

            // A string that does not parse as T falls through to the container check and ends at
            // default(T) instead of throwing.
            if (value is String && typeof(T).IsEnum) try
                {
                    return (T)Enum.Parse(typeof(T), (String)value, true);
                }
                catch (Exception)
                {

                }
            
            ParameterValueContainer container;
            if ((container = value as ParameterValueContainer) != null && container.Value is T) return (T) container.Value;
            return default(T);
        }
    }
}
